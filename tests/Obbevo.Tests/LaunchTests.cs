/*
 * Runs end-to-end launch tests on the Linux container inside a TestHome. Recorder scripts on PATH
 * stand in for the browsers, and a RecordingNotifier replaces notifications. Each test adds
 * browsers, profiles and rules to the container's repository, calls LaunchAsync, and then reads
 * the argument files that each fake browser start wrote.
 */
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;

namespace Obbevo.Tests;

public class LaunchTests
{
    /// <summary>
    /// The unlicensed app is expected to open this URL as the last argument of one extra Firefox
    /// start.
    /// </summary>
    private const string ProductPage = "https://www.product.example";

    [Fact]
    public async Task LaunchAsync_OpensEachUrlInItsRulesBrowserAndProfile_AfterTheProductPage()
    {
        using var home = new TestHome();
        home.AddRecorder("firefox");
        home.AddRecorder("google-chrome");
        var notifier = new RecordingNotifier();
        var root = home.Build(new Override<INotifies>(notifier));
        var repo = root.Get<IRepo>();
        var firefox = new Browser("Firefox", BrowserType.Firefox, "firefox");
        var chrome = new Browser("Google Chrome", BrowserType.Chrome, "google-chrome");
        await repo.Add([firefox, chrome]);
        // The Firefox start is expected to pass "-P" with the second constructor value, "my work".
        // The Chrome start is expected to pass --profile-directory with the first value, "Profile
        // 1".
        var release = new Profile("abc.my work", "my work", firefox.Id);
        var work = new Profile("Profile 1", "Work", chrome.Id);
        await repo.Add([release, work]);
        // The example.org rule has priority 2 and the example.com rule has 1. The catch-all only
        // matters for URLs that neither rule matches.
        await repo.Add(new Rule(0, 2, @"example\.org", RuleType.Url, firefox.Id, release.Id));
        await repo.Add(new Rule(0, 1, @"example\.com", RuleType.Url, chrome.Id, work.Id));
        await repo.Add(Rule.CatchAllWith(firefox));

        await root.Get<ILaunchesUrls>().LaunchAsync(["https://example.org/a?x=1&y=2", "https://example.com/b"]);

        // Firefox is expected to start twice, once for the example.org URL and once for the
        // product page, and Chrome once. Until gives up after 10 s without failing, so the
        // assertions below report any shortfall.
        await TestHome.Until(() => home.Calls("firefox").Count == 2 && home.Calls("google-chrome").Count == 1);
        var firefoxCalls = home.Calls("firefox");
        Assert.Contains(firefoxCalls, args => args[^1] == ProductPage);
        Assert.Contains(["-P", "my work", "https://example.org/a?x=1&y=2"], firefoxCalls);
        Assert.Equal(["--profile-directory=Profile 1", "https://example.com/b"], Assert.Single(home.Calls("google-chrome")));
        // One "(Unlicensed)" title is expected for each browser start, including the product-page
        // start, and in this exact order.
        Assert.Equal(["(Unlicensed) Opening Firefox", "(Unlicensed) Opening Firefox", "(Unlicensed) Opening Google Chrome"], notifier.Titles);
    }

    [Fact]
    public async Task LaunchAsync_UrlThatNoRuleMatchesStartsNothing()
    {
        using var home = new TestHome();
        home.AddRecorder("firefox");
        var notifier = new RecordingNotifier();
        var root = home.Build(new Override<INotifies>(notifier));
        var repo = root.Get<IRepo>();
        var firefox = new Browser("Firefox", BrowserType.Firefox, "firefox");
        await repo.Add(firefox);
        // The only rule matches example.org and has no catch-all after it, so the launched URL
        // finds no rule.
        await repo.Add(new Rule(0, 1, @"example\.org", RuleType.Url, firefox.Id, null));

        await root.Get<ILaunchesUrls>().LaunchAsync(["https://nomatch.test/"]);

        // A fixed wait is used because nothing should happen here, and there is no condition to
        // wait on.
        await Task.Delay(1000);
        Assert.Empty(home.Calls("firefox"));
        Assert.Empty(notifier.Titles);
    }
}
