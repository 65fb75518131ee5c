// UI stand-in (Doozy.Engine.UI): the namespace is only imported, so it holds one placeholder.
namespace Doozy.Engine.UI
{
    internal static class NamespacePlaceholder
    {
    }
}
