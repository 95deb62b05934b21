// Stand-in for the maker's BCL.Core.Services and BCL.Core.Utility: the callers import them but use none of their types.
namespace BCL.Core.Services
{
    internal static class NamespaceAnchor
    {
    }
}

namespace BCL.Core.Utility
{
    internal static class NamespaceAnchor
    {
    }
}
