/*
 * Builds the argument array for opening a URL in a browser on macOS, with one argument layout for
 * Safari and another for every other browser type.
 */
using Obbevo.Domain;

namespace Obbevo.Infrastructure.Services.Mac;

internal static class MacOpenCommand
{
    public static string[] MapArgs(Browser browser, string url, Profile profile, bool newInstance, bool newWindow)
    {
        url = EnsureProtocol(url);

        var args = browser.GetArgs(profile, newWindow);
        var newInstanceFlag = newInstance ? "-n" : "";

        // Safari drops the profile and window arguments, and when newInstance is false an empty
        // string still fills the first slot. Other browsers pass their arguments after --args,
        // with the URL last.
        string[] command = browser.Type is BrowserType.Safari
            ? [newInstanceFlag, "-u", url, "-a", @$"""{browser.Command}"""]
            : [
                "-na", $@"""{browser.Command}""", "--args", ..args, url
              ];

        return command;
    }

    private static string EnsureProtocol(string url) => url.StartsWith("http") ? url : $"https://{url}";
}
