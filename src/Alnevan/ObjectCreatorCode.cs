/*
 * Converts a V1 into a V4 by chaining three single-step converters through V2 and V3. Converter
 * runs them in order, and each step's result feeds the next.
 */
namespace Alnevan
{
    public class V1
    {
        public int a;
    }

    public class V2
    {
        public double b;
    }

    public class V3
    {
        public string s;
    }

    public class V4
    {
        public string s;
        public int blargh;
    }

    public class V1ToV2Converter : IConverter<V1, V2>
    {
        public V2 Convert(V1 from)
        {
            return new V2()
            {
                b = from.a
            };
        }
    }

    public class V2ToV3Converter : IConverter<V2, V3>
    {
        public V3 Convert(V2 from)
        {
            // The double becomes text using the current culture's formatting, so the decimal
            // separator can differ between systems.
            return new V3
            {
                s = from.b.ToString()
            };
        }
    }

    public class V3ToV4Converter : IConverter<V3, V4>
    {
        public V4 Convert(V3 from)
        {
            return new V4()
            {
                s = from.s,
                blargh = 0
            };
        }
    }

    public class Converter : IConverter<V1, V4>
    {
        public V4 Convert(V1 from)
        {
            // Example: a = 5 becomes b = 5.0, then s = "5", and finally a V4 with s = "5" and
            // blargh = 0.
            V2 v2 = new V1ToV2Converter().Convert(from: from);
            V3 v3 = new V2ToV3Converter().Convert(from: v2);
            V4 v4 = new V3ToV4Converter().Convert(from: v3);
            return v4;
        }
    }


}
