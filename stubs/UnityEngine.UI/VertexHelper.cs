// UI stand-in (UnityEngine.UI): VertexHelper; no mesh is built, so it holds no vertices.
using System;

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        public void Clear()
        {
        }

        public void Dispose()
        {
        }
    }
}
