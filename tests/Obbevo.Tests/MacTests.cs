using AppKit;
using Obbevo.Application.Contracts;
using Obbevo.Domain;
using Obbevo.Mac;

namespace Obbevo.Tests;

/// <summary>
/// The Mac start, run here on the stand-in of the Apple frameworks and of `open` (stubs/).
/// </summary>
public class MacTests
{
    [Fact]
    public async Task Launcher_OpensTheUrlInItsRulesAppThroughOpen_AndSaysSoSoNoWindowFollows()
    {
        using var home = new TestHome();
        Environment.SetEnvironmentVariable("PATH", $"{AppContext.BaseDirectory}:{Environment.GetEnvironmentVariable("PATH")}");
        var app = Path.Combine(home.Dir, "Applications", "Firefox.app");
        var programs = Directory.CreateDirectory(Path.Combine(app, "Contents", "MacOS")).FullName;
        File.WriteAllText(Path.Combine(app, "Contents", "Info.plist"),
            "<plist version=\"1.0\"><dict><key>CFBundleExecutable</key><string>firefox</string></dict></plist>");
        home.AddRecorder("firefox", programs);
        var repo = new MacCompositionRoot().Build().Get<IRepo>();
        var firefox = new Browser("Firefox", BrowserType.Firefox, app);
        await repo.Add(firefox);
        await repo.Add(new Rule(0, 1, @"example\.org", RuleType.Url, firefox.Id, null));

        // What Program.Main does with URLs: it ends when they were opened, else opens the window.
        // Opening takes longer than the wait here, as on a cold start it takes longer than 250 ms.
        NSApplication.Init();
        var appDelegate = new AppDelegate(["https://example.org/mac?a=1&b=2"]);
        NSApplication.SharedApplication.Delegate = appDelegate;
        Assert.True(appDelegate.WaitForOpenUrls(TimeSpan.FromMilliseconds(1)));

        await TestHome.Until(() => home.Calls("firefox").Count == 1);
        Assert.Equal(["https://example.org/mac?a=1&b=2"], Assert.Single(home.Calls("firefox")));
    }

    [Fact]
    public async Task DefaultBrowserService_ToggleMakesObbevoTheDefaultThenNot()
    {
        var service = new DefaultBrowserService();

        await service.ToggleDefaultBrowserAsync();
        Assert.True(await service.GetIsDefaultBrowserAsync());

        await service.ToggleDefaultBrowserAsync();
        Assert.False(await service.GetIsDefaultBrowserAsync());
    }
}
