/*
 * Finds, launches and sets the default browser on macOS. Browsers come from .app bundles in the
 * two Applications folders, and profiles from Local State files or the Firefox Profiles folder.
 * Launching uses open unless a new instance of a non-Safari browser has a known executable. Every
 * default-browser call goes unchanged to the injected ISetsDefaultBrowser.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Obbevo.Application;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;
using Obbevo.Domain.Extensions;
using Obbevo.Infrastructure.System;

namespace Obbevo.Infrastructure.Services.Mac;

public class BrowserService : IFindsBrowsers, ILaunchesBrowsers, ISetsDefaultBrowser
{
    private readonly ISetsDefaultBrowser _defaulter;

    public BrowserService(ISetsDefaultBrowser defaulter)
    {
        _defaulter = defaulter;
    }

    public async Task<ImmutableDictionary<string, Browser>> FindBrowsersAsync()
    {
        // The pipeline's exit status is grep's, so finding no matching bundle returns the empty
        // dictionary. The names are joined with \| as grep alternation, matched without regard to
        // case: Chrome and Firefox give 'Chrome\|Firefox'.
        var finds = Bash.RunAsync("find", @$"/Applications ~/Applications -maxdepth 1 -name '*.app' " +
                                          @$"| grep -i '{string.Join("\\|", SupportedBrowsers.All)}'");
        var (ok, lines) = await finds;

        return !ok ?
            ImmutableDictionary<string, Browser>.Empty :
            (from line in lines
                let found = new { app = line, name = BrowserNameMapper.FromPath(line) }
                where found.name != BrowserType.Unknown
                select new Browser(BrowserNameMapper.ToFriendlyString(found.name), found.name, found.app)
            ).ToImmutableDictionary(b => b.Id);
    }

    /// <summary>
    /// Chromium-family types name their folder under Env.LocalAppData. Safari and Unknown give no
    /// profiles, as the default arm does.
    /// </summary>
    public async Task<List<Profile>> GetProfilesAsync(BrowserType type) =>
        type switch
        {
            BrowserType.Brave   => GetChromeProfiles(@"BraveSoftware/Brave-Browser"),
            BrowserType.Chrome  => GetChromeProfiles(@"Google/Chrome"),
            BrowserType.Chromium => GetChromeProfiles("Chromium"),
            BrowserType.Edge    => GetChromeProfiles(@"Microsoft Edge"),
            BrowserType.Firefox => await GetFirefoxProfilesAsync(),
            BrowserType.FirefoxNightly => await GetFirefoxProfilesAsync(),
            BrowserType.Opera   => GetChromeProfiles(@"com.operasoftware.Opera"),
            BrowserType.Safari  => [],
            BrowserType.Unknown => [],
            BrowserType.Vivaldi => GetChromeProfiles("Vivaldi"),
            _                   => []
        };

    private static async Task<List<Profile>> GetFirefoxProfilesAsync() =>
        await Effect.Try(async () =>
        {
            // The backslash keeps "Application Support" as one word for bash. A missing folder
            // leaves stdout empty, so it gives no profiles, and every entry ls lists becomes a
            // profile.
            var (_, stdout) = await Bash.RunAsync("ls",
                @"~/Library/Application\ Support/Firefox/Profiles");

            return stdout.Select(profileDirName =>
            {
                var name = FirefoxProfile.GetNameOnly(profileDirName);
                return new Profile(name, name, "");
            }).ToList();

        }, []);

    private static List<Profile> GetChromeProfiles(string path) =>
        ChromeProfile.FromLocalState(Path.Combine(Env.LocalAppData, path));

    public async Task<bool> LaunchBrowserAsync(Browser browser, string url, Profile profile = null, bool newInstance = false)
    {
        // Firefox with newInstance set and an executable found runs that executable with
        // MacApp.MapArgs. Safari, newInstance false or no executable all fall back to open with
        // MacOpenCommand.MapArgs, which still receives newInstance.
        var exe = browser.Type is not BrowserType.Safari && newInstance ?
            MacApp.GetExeFullPath(browser) ?? "open" :
            "open";
        var args = exe is "open" ?
            MacOpenCommand.MapArgs(browser, url, profile, newInstance, false) :
            MacApp.MapArgs(browser, url, profile, false);

        // Awaiting the finished task adds no delay; the result is whether the process started.
        await Tasks.None;
        return Proc.FireAndForget(exe, args);
    }

    public Task<bool> SetDefaultBrowserAsync() => _defaulter.SetDefaultBrowserAsync();

    public Task<bool> UnsetDefaultBrowserAsync() => _defaulter.UnsetDefaultBrowserAsync();

    public Task<bool> ToggleDefaultBrowserAsync() => _defaulter.ToggleDefaultBrowserAsync();

    public Task<bool> GetIsDefaultBrowserAsync() => _defaulter.GetIsDefaultBrowserAsync();
}
