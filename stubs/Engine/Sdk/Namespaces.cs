// Stand-in for the namespaces of outside libraries (FullInspector, SG, GameUtils, Phantom) that the scripts
// import with `using` but take no type from.
namespace FullInspector
{
    internal static class NamespaceMarker
    {
    }
}

namespace SG
{
    internal static class NamespaceMarker
    {
    }
}

namespace GameUtils
{
    internal static class NamespaceMarker
    {
    }
}

namespace Phantom
{
    internal static class NamespaceMarker
    {
    }
}
