/*
 * Makes this app, or Safari, the handler for http and https links and HTML files. SetCore picks
 * the route by OS version. Below macOS 12 it calls LaunchServices with the bundle identifier and
 * stops at the first failed call. From 12 on it asks NSWorkspace with the bundle URL and also
 * registers the llkey file type. Whether the app is currently the default is read from which
 * bundle opens an https URL, and toggling unsets or sets based on that answer.
 */
using AppKit;
using CoreServices;
using Foundation;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain.Extensions;
using UniformTypeIdentifiers;

namespace Obbevo.Mac;

public class DefaultBrowserService : ISetsDefaultBrowser
{
    public Task<bool> SetDefaultBrowserAsync()
    {
        // Exceptions from either route are written to the console and yield false.
        try
        {
            var result = SetCore(NSBundle.MainBundle);
            BringDialogToFront();
            return result.AsTask();
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }

        return false.AsTask();
    }

    private static bool SetCore(NSBundle? bundle)
    {
        if (!OperatingSystem.IsMacOSVersionAtLeast(12))
        {
            return SetWithLaunchServices(bundle);
        }

        return SetWithNsWorkspace(bundle);
    }

    private static bool SetWithNsWorkspace(NSBundle? appBundle)
    {
        if (appBundle == null)
        {
            return false;
        }

        string[] schemes =
        [
            "http",
            "https"
        ];

        foreach (var scheme in schemes)
        {
            SetSchemeHandler(appBundle.BundleUrl, scheme);
        }

        UTType[] types =
        [
            UTTypes.Html,
            UTType.CreateFromExtension("llkey")
        ];

        foreach (var type in types)
        {
            SetFileHandler(appBundle.BundleUrl, type);
        }

        // Returns true once the requests are issued, and failures reported later to HandleError do
        // not change the result.
        return true;
    }

    /// <summary>
    /// Looks up the running process with the fixed bundle identifier and activates all its windows,
    /// returning false when none is running.
    /// </summary>
    private static bool BringDialogToFront()
    {
        // uiagent
        var uiAgent = NSWorkspace.SharedWorkspace.RunningApplications
            .FirstOrDefault(app => app.BundleIdentifier == "com.apple.coreservices.uiagent");

        return uiAgent?.Activate(NSApplicationActivationOptions.ActivateAllWindows) == true;
    }

    private static bool SetWithLaunchServices(NSBundle? bundle)
    {
        if (bundle == null)
        {
            return false;
        }

        // Returns false on macOS 12 and later even when called directly.
        if (OperatingSystem.IsMacOSVersionAtLeast(12))
        {
            return false;
        }

        var bundleId = bundle.BundleIdentifier;

        if (string.IsNullOrEmpty(bundleId))
        {
            return false;
        }

        string[] schemes =
        [
            "http",
            "https"
        ];

        foreach (var scheme in schemes)
        {
            var result = LaunchServices.SetDefaultHandlerForUrlScheme(scheme, bundleId);

            // The first non-success result ends the method, leaving any earlier schemes already
            // set.
            if (result is not LSResult.Success)
            {
                return false;
            }
        }

        UTType[] types =
        [
            UTTypes.Html
        ];

        foreach (var type in types)
        {
            // HTML is registered in the viewer role only.
            var result = LaunchServices.SetDefaultRoleHandlerForContentType(type.Identifier, bundleId, LSRoles.Viewer);

            if (result is not LSResult.Success)
            {
                return false;
            }
        }

        return true;
    }

    private static void SetSchemeHandler(NSUrl? appBundle, string scheme)
    {
        NSWorkspace.SharedWorkspace.SetDefaultApplicationToOpenUrls(appBundle, scheme, HandleError);
    }

    private static void SetFileHandler(NSUrl? appBundle, UTType type)
    {
        NSWorkspace.SharedWorkspace.SetDefaultApplicationToOpenContentType(appBundle, type, HandleError);
    }

    private static void HandleError(NSError error)
    {
        Console.WriteLine("Error setting default app for HTML: " + error?.LocalizedDescription);
    }

    public Task<bool> UnsetDefaultBrowserAsync()
    {
        // Unsetting reuses the same path with Safari's bundle at its fixed location, so it returns
        // false when that bundle cannot be loaded.
        return SetCore(GetSafariBundle()).AsTask();
    }

    public Task<bool> ToggleDefaultBrowserAsync()
    {
        return GetIsDefaultBrowserCore()
            ? UnsetDefaultBrowserAsync()
            : SetDefaultBrowserAsync();
    }

    public Task<bool> GetIsDefaultBrowserAsync()
    {
        return GetIsDefaultBrowserCore().AsTask();
    }

    private bool GetIsDefaultBrowserCore()
    {
        var defaultApp = GetDefaultAppForScheme("https");
        // Compares bundle identifiers, so the result is false when no app handles https.
        return defaultApp?.BundleIdentifier == NSBundle.MainBundle.BundleIdentifier;
    }

    private static NSBundle? GetDefaultAppForScheme(string scheme)
    {
        // Builds a bare scheme URL such as https: to ask which application opens it.
        var url = new NSUrl(scheme + ":");
        var appUrl = NSWorkspace.SharedWorkspace.UrlForApplication(url);
        return NSBundle.FromUrl(appUrl);
    }

    private static NSBundle? GetSafariBundle()
    {
        return NSBundle.FromUrl(NSUrl.FromFilename("/Applications/Safari.app"));
    }
}
