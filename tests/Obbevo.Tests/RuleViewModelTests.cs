/*
 * Tests the rules screen. OpenRulesScreen adds a Firefox browser and a catch-all rule to a fresh
 * container, then waits until the view model shows that rule and can offer a browser. Add fills in
 * the add form and clicks Add. Each test checks both the on-screen Items and the order in which
 * the repository stores the rules.
 */
using Microsoft.Data.Sqlite;
using Obbevo.Application;
using Obbevo.Application.Contracts;
using Obbevo.Domain;
using Obbevo.Ui.ViewModels;

namespace Obbevo.Tests;

public class RuleViewModelTests
{
    private static async Task<(RuleViewModel, IRepo)> OpenRulesScreen(TestHome home)
    {
        var root = home.Build();
        var repo = root.Get<IRepo>();
        var firefox = new Browser("Firefox", BrowserType.Firefox, "firefox");
        await repo.Add(firefox);
        await repo.Add(Rule.CatchAllWith(firefox));
        var rules = (RuleViewModel)root.Get<IRuleViewModel>();
        // Both conditions are needed, because Add picks the first browser choice and fails if
        // there is none yet.
        await TestHome.Until(() => rules.Items.Count == 1 && rules.ToAdd.HaveBrowserChoices);
        return (rules, repo);
    }

    private static async Task Add(RuleViewModel rules, string pattern)
    {
        rules.ToAdd.Pattern = pattern;
        rules.ToAdd.Browser = rules.ToAdd.BrowserChoices.Values.First();
        await rules.HandleAddClicked();
    }

    private static async Task<List<string>> StoredPatterns(IRepo repo) =>
        (await repo.GetRules()).Select(r => r.Pattern).ToList();

    [Fact]
    public async Task AddPromoteDemoteDelete_KeepTheListInPriorityOrderAndStoreIt()
    {
        using var home = new TestHome();
        var (rules, repo) = await OpenRulesScreen(home);

        await Add(rules, "first");
        await Add(rules, "second");
        // A newly added rule goes to the top, above older ones. The catch-all stays last.
        Assert.Equal(["second", "first", ".*"], rules.Items.Select(r => r.Pattern));
        Assert.Equal(["second", "first", ".*"], await StoredPatterns(repo));
        // The add form's pattern is cleared after a successful add.
        Assert.Equal("", rules.ToAdd.Pattern);

        var first = rules.Items[1];
        rules.Selection = first;
        // "first" sits above the catch-all, yet it counts as last, because the catch-all is not
        // counted.
        Assert.True(rules.SelectionIsLast);
        // Demoting the last movable rule changes nothing. Had it moved "first" below the
        // catch-all, the promote would bring it back only to index 1, leaving "second, first".
        // Instead, the promote moves "first" to the top.
        await rules.HandleDemoteClicked();
        await rules.HandlePromoteClicked();
        Assert.Equal(["first", "second", ".*"], rules.Items.Select(r => r.Pattern));
        Assert.Same(first, rules.Selection);
        Assert.Equal(["first", "second", ".*"], await StoredPatterns(repo));
        // After the reorder, the two top rules are stored with priorities 2 and 1.
        Assert.Equal([2, 1], (await repo.GetRules()).Take(2).Select(r => r.Priority));

        rules.Selection = rules.Items[0];
        // Deletes the rule that is selected, "first", and the list closes up around it.
        await rules.HandleDeleteClicked();
        Assert.Equal(["second", ".*"], rules.Items.Select(r => r.Pattern));
        Assert.Equal(["second", ".*"], await StoredPatterns(repo));
    }

    [Fact]
    public async Task CatchAll_CanBeNeitherDeletedNorMoved()
    {
        using var home = new TestHome();
        var (rules, repo) = await OpenRulesScreen(home);
        await Add(rules, "first");

        rules.Selection = rules.Items[1];
        Assert.True(rules.IsSelectionCatchAll);
        // Both actions are ignored for the catch-all, as the unchanged lists show.
        await rules.HandleDeleteClicked();
        await rules.HandlePromoteClicked();

        Assert.Equal(["first", ".*"], rules.Items.Select(r => r.Pattern));
        Assert.Equal(["first", ".*"], await StoredPatterns(repo));
    }

    [Fact]
    public async Task BareAsterisk_IsAnErrorAndCannotBeAdded()
    {
        using var home = new TestHome();
        var (rules, repo) = await OpenRulesScreen(home);

        // A leading "*" is an invalid regex. The error suggests putting "." in front, and the rule
        // is not stored.
        await Add(rules, "*.example.org");

        Assert.False(rules.ToAdd.IsValid);
        Assert.Equal(["Invalid regex. Did you mean .*.example.org ?"], rules.ToAdd.GetErrors("Pattern").Cast<string>());
        Assert.Equal([".*"], await StoredPatterns(repo));
    }

    [Fact]
    public async Task RuleAddedElsewhere_ShowsUpInTheList()
    {
        using var home = new TestHome();
        var (rules, repo) = await OpenRulesScreen(home);
        var firefox = (await repo.GetBrowsers()).Single();

        // The rule is written straight to the repository with priority 5. The screen must pick it
        // up without being told, and show it above the catch-all.
        await repo.Add(new Rule(0, 5, "from-sync", RuleType.Url, firefox.Id, null));

        await TestHome.Until(() => rules.Items.Count == 2);
        Assert.Equal(["from-sync", ".*"], rules.Items.Select(r => r.Pattern));
    }

    [Fact]
    public async Task QuickEditsOfACard_AreStoredInOrder_SoTheLastOneStays()
    {
        using var home = new TestHome();
        var (rules, repo) = await OpenRulesScreen(home);
        await Add(rules, "first");
        var card = rules.Items[0];
        // The pattern is typed one character at a time, so each prefix triggers its own save.
        const string typed = @"tmp\.fast1\.edit\.test";

        // Another writer holds the database while the user types, so the saves have to wait.
        await using (var writer = new SqliteConnection($"Data Source={Path.Combine(Env.AppDir, "app.db")}"))
        {
            writer.Open();
            // deferred: false starts an immediate transaction, which takes SQLite's write lock.
            // Saves made while typing queue up behind it until the connection is disposed.
            using var hold = writer.BeginTransaction(deferred: false);
            foreach (var length in Enumerable.Range(1, typed.Length))
            {
                card.Pattern = typed[..length];
                await Task.Delay(10);
            }
            await Task.Delay(100);
        }

        // Gives the queued saves time to finish. The last typed value must be the one stored, so
        // the saves have to be applied in typing order.
        await Task.Delay(3000);
        Assert.Equal([typed, ".*"], await StoredPatterns(repo));
    }
}
