/*
 * Finds, launches and sets the default browser on Linux by running system programs. which locates
 * each supported name, bash with ls lists Firefox profile folders, and Local State files give
 * Chromium-family profiles. xdg-settings reads and writes the default, which is compared against
 * the desktop entry name from ILinuxDesktopService.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Obbevo.Application;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;
using Obbevo.Domain.Extensions;
using Obbevo.Infrastructure.System;

namespace Obbevo.Infrastructure.Services.Linux;

public partial class BrowserService : IFindsBrowsers, ILaunchesBrowsers, ISetsDefaultBrowser
{
    private readonly ILinuxDesktopService _desktop;

    public BrowserService(ILinuxDesktopService desktop) => _desktop = desktop;

    public Task<bool> LaunchBrowserAsync(Browser browser, string url, Profile profile = null,
        bool newInstance = false)
    {
        return Proc.FireAndForget(browser.Command, [..browser.GetArgs(profile, false), url]).AsTask();
    }

    /// <summary>
    /// Looks up every supported name at once through FindBrowserAsync, drops each result whose Type
    /// is Unknown, then keys the rest by Id.
    /// </summary>
    public async Task<ImmutableDictionary<string, Browser>> FindBrowsersAsync() =>
        (await SupportedBrowsers.All.SelectAsync(FindBrowserAsync))
        .Where(b => b.Type != BrowserType.Unknown)
        .ToImmutableDictionary(b => b.Id);

    /// <summary>
    /// Chromium checks both its snap and regular folders and joins the two lists; a folder without
    /// a Local State file adds nothing.
    /// </summary>
    public async Task<List<Profile>> GetProfilesAsync(BrowserType type) =>
        type switch
        {
            BrowserType.Brave    => GetChromeProfiles($"{Env.UserHome}/.config/BraveSoftware/Brave-Browser"),
            BrowserType.Chrome   => GetChromeProfiles($"{Env.UserHome}/.config/google-chrome"),
            BrowserType.Chromium => GetChromeProfiles($"{Env.UserHome}/snap/chromium/common/chromium", $"{Env.UserHome}/.config/chromium"),
            BrowserType.Edge     => GetChromeProfiles($"{Env.UserHome}/.config/microsoft-edge"),
            BrowserType.Firefox  => await GetFirefoxProfilesAsync(),
            BrowserType.FirefoxNightly => await GetFirefoxProfilesAsync(),
            BrowserType.Opera    => GetChromeProfiles($"{Env.UserHome}/.config/opera"),
            BrowserType.Vivaldi  => GetChromeProfiles($"{Env.UserHome}/.config/vivaldi"),
            _                    => []
        };

    private static async Task<List<Profile>> GetFirefoxProfilesAsync() =>
        await Effect.Try(async () =>
        {
            // The ~ and the * globs expand only because Bash hands the joined line to bash. The
            // trailing slash limits matches to folders, and 2>/dev/null becomes a redirection that
            // hides the error for a path that doesn't exist.
            var paths = new[] {
                "~/snap/firefox/common/.mozilla/firefox/*/",
                "~/.mozilla/firefox/*/"
            };

            const string ignoreErrors = "2>/dev/null";
            var listCommand = await Task.WhenAll(paths.Select(path =>
                Bash.RunAsync("ls", ["-d", path, ignoreErrors])));

            // Exit codes are ignored, so one path's lines still count when the other path fails. A
            // line ending in firefox/ab12cd.default-release/ gives the folder name
            // ab12cd.default-release, which passes the regex, and default-release becomes both
            // Profile values.
            return listCommand
                .Select(result => result.Item2)
                .SelectMany(res => res)
                .Select(dir => new DirectoryInfo(dir))
                .Select(di => di.Name)
                .Where(dirName => FirefoxProfileDirRegex().IsMatch(dirName))
                .Select(profileDir =>
                {
                    var name = FirefoxProfile.GetNameOnly(profileDir);
                    return new Profile(name, name, "");
                })
                .ToList();
        }, []);

    private static List<Profile> GetChromeProfiles(params string[] paths) =>
        paths.SelectMany(ChromeProfile.FromLocalState).ToList();

    private async Task<Browser> FindBrowserAsync(string browserNameString)
    {
        var browserName = BrowserNameMapper.FromPath(browserNameString);

        // A nonzero exit or no output from which gives Browser.Unknown. Otherwise the first line,
        // the program's path, goes into the new Browser together with the mapped type and its
        // friendly name.
        var (ok, stdout) = await Proc.RunAsync("which", browserNameString);

        if (!ok) return Browser.Unknown;
        if (stdout.Count == 0) return Browser.Unknown;

        var line = stdout[0];
        return new Browser(BrowserNameMapper.ToFriendlyString(browserName), browserName, line);
    }

    /// <summary>
    /// True only when xdg-settings accepts the change and a read-back afterwards names this app's
    /// desktop entry.
    /// </summary>
    public async Task<bool> SetDefaultBrowserAsync()
    {
        var success = await SetDefaultWebBrowser(_desktop.DesktopFileName);
        if (success) success = await GetIsDefaultBrowserAsync();

        return success;
    }

    private async Task<bool> SetDefaultWebBrowser(string name)
    {
        var result = await Proc.RunAsync("xdg-settings", "set", "default-web-browser", name);
        return result.Item1;
    }

    public async Task<bool> GetIsDefaultBrowserAsync()
    {
        var (ok, lines) = await GetDefaultWebBrowser();
        return ok && lines.Count > 0 && lines[0] == _desktop.DesktopFileName;
    }

    private Task<(bool, List<string>)> GetDefaultWebBrowser() =>
        Proc.RunAsync("xdg-settings", "get", "default-web-browser");

    /// <summary>
    /// Hands xdg-settings a fixed desktop entry name, not any earlier choice.
    /// </summary>
    public Task<bool> UnsetDefaultBrowserAsync() => SetDefaultWebBrowser("firefox_firefox.desktop");

    public async Task<bool> ToggleDefaultBrowserAsync() => await GetIsDefaultBrowserAsync() ?
        await UnsetDefaultBrowserAsync() :
        await SetDefaultBrowserAsync();

    /// <summary>
    /// Needs a dot with at least one character on each side: "ab12cd.default" passes, while
    /// "default" and ".hidden" do not.
    /// </summary>
    [GeneratedRegex(@"^.+\..+$")]
    private static partial Regex FirefoxProfileDirRegex();
}
