// Stand-in for the Prime31, RenraDor and AppStoreSDKServices plug-ins: the game imports their namespaces and calls nothing in them.
namespace Prime31
{
    internal static class Imported
    {
    }
}

namespace RenraDor
{
    internal static class Imported
    {
    }
}

namespace AppStoreSDKServices
{
    internal static class Imported
    {
    }
}
