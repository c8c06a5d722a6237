// Stand-in of Apple's CoreGraphics, CoreServices (Launch Services) and UniformTypeIdentifiers
// (only what src/Obbevo.Mac calls), for building and running the Mac start off a Mac. Not the real
// frameworks.
using AppKit;
using Foundation;

namespace CoreGraphics
{
    public struct CGPoint
    {
        public static CGPoint Empty => default;
    }
}

namespace CoreServices
{
    public enum LSResult
    {
        Success = 0,
        ApplicationNotFound = -10814,
    }

    [Flags]
    public enum LSRoles
    {
        Viewer = 2,
    }

    /// <summary>
    /// Sets default handlers by bundle identifier, among the bundles this process has seen,
    /// in the workspace's memory.
    /// </summary>
    public static class LaunchServices
    {
        public static LSResult SetDefaultHandlerForUrlScheme(string urlScheme, string bundleId) =>
            SetDefault(urlScheme, bundleId);

        public static LSResult SetDefaultRoleHandlerForContentType(string contentType, string bundleId, LSRoles roles) =>
            SetDefault(contentType, bundleId);

        private static LSResult SetDefault(string schemeOrType, string bundleId)
        {
            if (NSBundle.Find(bundleId) is not { } bundle)
                return LSResult.ApplicationNotFound;
            NSWorkspace.SharedWorkspace.SetDefault(bundle.BundleUrl, schemeOrType, null);
            return LSResult.Success;
        }
    }
}

namespace UniformTypeIdentifiers
{
    public class UTType
    {
        public UTType(string identifier) => Identifier = identifier;

        public string Identifier { get; }

        /// <summary>
        /// A dynamic type, as for an extension that no installed application declares.
        /// </summary>
        public static UTType CreateFromExtension(string filenameExtension) => new($"dyn.{filenameExtension}");
    }

    public static class UTTypes
    {
        public static UTType Html { get; } = new("public.html");
    }
}
