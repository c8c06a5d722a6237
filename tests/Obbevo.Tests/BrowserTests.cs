/*
 * Tests browser handling end to end on a TestHome, a folder with a bin path of fake programs from
 * which Build gives the composition root. The first test syncs twice over fake firefox and
 * google-chrome programs and their profile data, then deletes one program and syncs again. The
 * second test drives the browsers screen's add and delete. Both check that the rules of a removed
 * browser move to a browser that remains.
 */
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;
using Obbevo.Ui.ViewModels;

namespace Obbevo.Tests;

public class BrowserTests
{
    [Fact]
    public async Task Sync_StoresFoundBrowsersProfilesAndACatchAll_ThenRemovesAVanishedBrowserAndMovesItsRules()
    {
        using var home = new TestHome();
        home.RestrictPath("which", "bash", "ls");
        home.AddProgram("firefox", "exit 0");
        home.AddProgram("google-chrome", "exit 0");
        var chromeDir = Directory.CreateDirectory(Path.Combine(home.Dir, ".config", "google-chrome")).FullName;
        File.WriteAllText(Path.Combine(chromeDir, "Local State"),
            """{ "profile": { "info_cache": { "Default": { "name": "Person 1" }, "Profile 1": { "name": "Work" } } } }""");
        Directory.CreateDirectory(Path.Combine(home.Dir, ".mozilla", "firefox", "abcd1234.default-release"));
        var root = home.Build();
        var repo = root.Get<IRepo>();
        var sync = root.Get<ISyncsSystem>();

        await sync.SyncWithSystem();
        // The second sync must add nothing new: the checks below expect one browser per type and a
        // single catch-all rule.
        await sync.SyncWithSystem();

        var browsers = await repo.GetBrowsers();
        Assert.Equal([BrowserType.Chrome, BrowserType.Firefox], browsers.Select(b => b.Type).Order());
        var firefox = browsers.Single(b => b.Type == BrowserType.Firefox);
        var chrome = browsers.Single(b => b.Type == BrowserType.Chrome);
        Assert.Equal(["Person 1", "Work", "default-release"], (await repo.GetProfiles()).Select(p => p.CosmeticName).Order(StringComparer.Ordinal));
        Assert.Equal(".*", Assert.Single(await repo.GetRules()).Pattern);

        // Google Chrome, the first stored browser, vanishes: its rules go to the one that stays.
        // A browser the user added stays though the system has none of that name.
        await repo.Add(new Rule(0, 1, "work", RuleType.Url, chrome.Id, null));
        var lynx = new Browser("Lynx", BrowserType.Custom, "lynx");
        await repo.Add(lynx);
        File.Delete(Path.Combine(home.Bin, "google-chrome"));
        await sync.SyncWithSystem();

        Assert.Equal([lynx.Id, firefox.Id], (await repo.GetBrowsers()).Select(b => b.Id));
        Assert.Equal("default-release", Assert.Single(await repo.GetProfiles()).Name);
        // Both the catch-all rule and the added work rule, which named Chrome, now name Firefox.
        Assert.All(await repo.GetRules(), rule => Assert.Equal(firefox.Id, rule.BrowserId));
    }

    [Fact]
    public async Task BrowsersScreen_AddsABrowser_DeletingOneMovesItsRulesToTheFirstRemaining()
    {
        using var home = new TestHome();
        var root = home.Build();
        var repo = root.Get<IRepo>();
        var firefox = new Browser("Firefox", BrowserType.Firefox, "firefox");
        await repo.Add(firefox);
        var screen = (BrowserPrefViewModel)root.Get<IBrowserPrefViewModel>();
        // The screen loads in the background, so the test waits until the stored browser shows up.
        await TestHome.Until(() => screen.Items.Count == 1);

        screen.ToAdd.Command = "lynx";
        screen.ToAdd.CosmeticName = "Lynx";
        await screen.HandleAddClicked();
        await TestHome.Until(() => screen.Items.Count == 2);
        var lynx = (await repo.GetBrowsers()).Single(b => b.Command == "lynx");
        // The rule is added straight to the repo after the screen's add, so deleting Lynx has a
        // rule to move.
        await repo.Add(new Rule(0, 1, "gopher", RuleType.Url, lynx.Id, null));

        screen.Selection = screen.Items.Single(item => item.Id == lynx.Id);
        await screen.HandleDeleteClicked();

        Assert.Equal(firefox.Id, Assert.Single(screen.Items).Id);
        Assert.Equal(firefox.Id, Assert.Single(await repo.GetBrowsers()).Id);
        // The gopher rule that named Lynx now names Firefox, the only browser left. No sync ran,
        // so there is no catch-all rule and the repo holds just this rule.
        Assert.Equal(firefox.Id, Assert.Single(await repo.GetRules()).BrowserId);
    }
}
