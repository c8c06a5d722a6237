/*
 * Tests what the repository and configuration keep on disk. TestHome points Env.AppDir into a
 * temporary HOME, where writes land in app.db and in a repo.json snapshot. Calling Build again
 * stands in for a restart of the program. Other tests check what a configuration set reports back
 * and how IDb.QueryAsync falls back when a query times out.
 */
using Microsoft.Data.Sqlite;
using Obbevo.Application;
using Obbevo.Application.Contracts;
using Obbevo.Application.Services.Config;
using Obbevo.Domain;
using Obbevo.Infrastructure.Data;

namespace Obbevo.Tests;

public class RepoTests
{
    [Fact]
    public async Task Writes_PersistInAppDb_AndRepoJsonAnswersBeforeTheDatabaseIsReady()
    {
        using var home = new TestHome();
        var repo = home.Build().Get<IRepo>();
        // An empty repository reports 0 as the highest rule priority.
        Assert.Equal(0, await repo.GetRuleMaxPriority());

        var firefox = new Browser("Firefox", BrowserType.Firefox, "firefox");
        await repo.Add(firefox);
        await repo.Add(new Profile("default", "Default", firefox.Id));
        var low = new Rule(0, 1, "low", RuleType.Url, firefox.Id, null);
        var high = new Rule(0, 2, "high", RuleType.Url, firefox.Id, null);
        await repo.Add(low);
        await repo.Add(high);
        // Rules come back with the highest priority first, so "high" (2) comes before "low" (1).
        Assert.Equal(["high", "low"], (await repo.GetRules()).Select(r => r.Pattern));
        Assert.Equal(2, await repo.GetRuleMaxPriority());

        // The entity is changed in place and then written with Update. The restart below shows the
        // change reached storage.
        low.Pattern = "lower";
        await repo.Update(low);
        await repo.Remove(high);

        var restarted = home.Build().Get<IRepo>();
        Assert.Equal(["lower"], (await restarted.GetRules()).Select(r => r.Pattern));
        Assert.Equal("Default", Assert.Single(await restarted.GetProfiles()).CosmeticName);
        // The snapshot holds the pattern as a quoted JSON string.
        Assert.Contains("\"lower\"", File.ReadAllText(Path.Combine(Env.AppDir, "repo.json")));

        // Without app.db and before the database is ready, the snapshot answers.
        SqliteConnection.ClearAllPools();
        // Connection pools were cleared just before this, so no pooled connection still holds the
        // file when it is deleted.
        File.Delete(Path.Combine(Env.AppDir, "app.db"));
        // IsReady is a static flag. Setting it to false makes the next repository behave as if the
        // database had not started yet.
        AppDbContext.IsReady = false;
        var fromSnapshot = home.Build().Get<IRepo>();
        Assert.Equal(["lower"], (await fromSnapshot.GetRules()).Select(r => r.Pattern));
        Assert.Equal(firefox.Id, Assert.Single(await fromSnapshot.GetBrowsers()).Id);
    }

    [Fact]
    public async Task Config_SetIsStoredAndReadBackAfterARestart()
    {
        using var home = new TestHome();
        var darkMode = home.Build().Get<DarkModeConfig>();
        // With nothing stored, dark mode reads as true.
        Assert.True(await darkMode.Get());

        // Set reports Added the first time, Unchanged when the value is the same, and Updated when
        // it differs.
        Assert.Equal(ConfigSetResult.Added, await darkMode.Set(false));
        Assert.Equal(ConfigSetResult.Unchanged, await darkMode.Set(false));
        Assert.False(await home.Build().Get<DarkModeConfig>().Get());
        Assert.Equal(ConfigSetResult.Updated, await darkMode.Set(true));
        Assert.True(await home.Build().Get<DarkModeConfig>().Get());
    }

    [Fact]
    public async Task Db_QueryThatTimesOutAnswersTheFallback()
    {
        using var home = new TestHome();
        var db = home.Build().Get<IDb>();

        // This query takes 2 s, longer than its 100 ms limit, so the call returns the fallback -1.
        // The rule count on an empty database finishes in time and returns 0.
        var slow = await db.QueryAsync(async _ => { await Task.Delay(2000); return 1; }, TimeSpan.FromMilliseconds(100), -1);
        var fast = await db.QueryAsync(async ctx => await Microsoft.EntityFrameworkCore.EntityFrameworkQueryableExtensions.CountAsync(ctx.Rule), TimeSpan.FromSeconds(5), -1);

        Assert.Equal(-1, slow);
        Assert.Equal(0, fast);
        // EmptyDb answers 0, not the query's 1.
        Assert.Equal(0, await new EmptyDb().QueryAsync(_ => Task.FromResult(1)));
    }
}
