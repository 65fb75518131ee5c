// Server stand-in: reads the stand-in's own data files (coupons, news, cross-promotion games).
using System.IO;

namespace ServerStandIn
{
    internal static class DataFile
    {
        /// <summary>The file at path; with no path, the copy built into this assembly. Null when there is none.</summary>
        public static string Read(string path, string builtInName)
        {
            if (path != null) return File.Exists(path) ? File.ReadAllText(path) : null;
            using (var stream = typeof(DataFile).Assembly.GetManifestResourceStream("ServerStandIn.Data." + builtInName))
            {
                if (stream == null) return null;
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
