// Namespace placeholders (UIExtensions, StoreBackend, SimpleUI): the code only names these namespaces in a using.
namespace UIExtensions
{
    public static class NamespacePlaceholder
    {
    }
}

namespace StoreBackend
{
    public static class NamespacePlaceholder
    {
    }
}

namespace SimpleUI
{
    public static class NamespacePlaceholder
    {
    }
}
