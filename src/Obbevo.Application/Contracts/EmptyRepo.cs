/*
 * In-memory IRepo kept in four dictionaries keyed by entity Id plus one license field, filled by
 * Seed from the constructor with three browsers, four profiles and five rules. Add uses
 * Dictionary.Add, so a repeated Id is rejected with ArgumentException, while Update uses the
 * indexer and inserts or replaces. Reads return new List copies of the values, but the entities
 * inside are shared with the store.
 */
using Obbevo.Domain;
using Obbevo.Domain.Extensions;
using System.Collections.Immutable;

namespace Obbevo.Application.Contracts;

public partial class EmptyRepo : IRepo
{
    /// <summary>
    /// Null until Set is called, so GetLicense returns null before then despite the non-nullable
    /// declaration.
    /// </summary>
    private LicenseData _license = null!;

    private readonly Dictionary<string, Config> _configs = [];
    private readonly Dictionary<string, Browser> _browsers = [];
    private readonly Dictionary<string, Profile> _profiles = [];
    private readonly Dictionary<int, Rule> _rules = [];

    public EmptyRepo()
    {
        Seed();
    }

    /// <summary>
    /// Firefox and Edge get two profiles each and Safari none; every rule is RuleType.Exact on one
    /// domain and points at a browser Id and a profile Id. Browsers and profiles go in before the
    /// rules that name them, though the dictionaries check no references.
    /// </summary>
    private void Seed()
    {
        var ff = new Browser("Firefox", BrowserType.Firefox, "firefox");
        var edge = new Browser("Edge", BrowserType.Edge, "edge");
        var safari = new Browser("Safari", BrowserType.Safari, "safari");

        var ff1 = new Profile("FirefoxProfile1", "Firefox profile 1", ff.Id);
        var ff2 = new Profile("FirefoxProfile2", "Firefox profile 2", ff.Id);

        var ed1 = new Profile("EdgeProfile1", "Edge Profile 1", edge.Id);
        var ed2 = new Profile("EdgeProfile2", "Edge Profile 2", edge.Id);


        var r1 = new Rule(100, 5, "mozilla.org", RuleType.Exact, ff.Id, ff1.Id);
        var r2 = new Rule(101, 4, "fsf.org", RuleType.Exact, ff.Id, ff2.Id);

        var r3 = new Rule(102, 3, "microsoft.com", RuleType.Exact, edge.Id, ed1.Id);
        var r4 = new Rule(103, 2, "dot.net", RuleType.Exact, edge.Id, ed2.Id);
        // This Edge rule carries ProfileId.None.Value instead of a seeded profile's Id, so it
        // names no profile.
        var r5 = new Rule(104, 1, "apple.com", RuleType.Exact, edge.Id, ProfileId.None.Value);


        Add(ff);
        Add(edge);
        Add(safari);

        Add(ff1);
        Add(ff2);
        Add(ed1);
        Add(ed2);

        Add(r1);
        Add(r2);
        Add(r3);
        Add(r4);
        Add(r5);
    }

    /// <summary>
    /// Single-item Adds here and for profiles, rules and configs hand Dictionary.Add and the Id to
    /// Tasks.ForVoid; the collection overloads call them per item, in order.
    /// </summary>
    public Task Add(Browser browser)
    {
        return Tasks.ForVoid(_browsers.Add, browser.Id, browser);
    }

    public Task Add(IEnumerable<Browser> browsers)
    {
        return Tasks.ForVoid(() =>
        {
            foreach (var browser in browsers)
                Add(browser);
        });
    }

    /// <summary>
    /// Indexer assignment replaces the entry with the same Id or adds it when absent, so Update
    /// does not fail on a missing Id.
    /// </summary>
    public Task Update(Browser browser)
    {
        return Tasks.ForVoid(() => _browsers[browser.Id] = browser);
    }

    public Task<List<Browser>> GetBrowsers()
    {
        return _browsers.Values.ToList().AsTask();
    }

    /// <summary>
    /// Remove ignores whether the Id existed; TryRemoveBrowser hands the same Dictionary.Remove,
    /// which yields false for an unknown key, to Tasks.ForArg.
    /// </summary>
    public Task Remove(Browser browser)
    {
        return Tasks.ForVoid(_browsers.Remove, browser.Id);
    }

    public Task<bool> TryRemoveBrowser(string browserId)
    {
        return Tasks.ForArg(_browsers.Remove, browserId);
    }

    public Task Add(Profile profile)
    {
        return Tasks.ForVoid(_profiles.Add, profile.Id, profile);
    }

    public Task Add(IEnumerable<Profile> profiles)
    {
        return Tasks.ForVoid(() =>
        {
            foreach (var profile in profiles)
                Add(profile);
        });
    }

    public Task Update(Profile profile)
    {
        return Tasks.ForVoid(() => _profiles[profile.Id] = profile);
    }

    public Task Update(IEnumerable<Profile> profiles)
    {
        return Tasks.ForVoid(() =>
        {
            foreach (var profile in profiles)
                Update(profile);
        });
    }

    public Task<List<Profile>> GetProfiles()
    {
        return _profiles.Values.ToList().AsTask();
    }

    public Task Remove(Profile profile)
    {
        return Tasks.ForVoid(_profiles.Remove, profile.Id);
    }

    public Task<bool> TryRemoveProfile(string profileId)
    {
        return Tasks.ForArg(_profiles.Remove, profileId);
    }

    public Task Add(Rule rule)
    {
        return Tasks.ForVoid(_rules.Add, rule.Id, rule);
    }

    public Task Update(Rule rule)
    {
        return Tasks.ForVoid(() => _rules[rule.Id] = rule);
    }

    public Task<List<Rule>> GetRules()
    {
        return _rules.Values.ToList().AsTask();
    }

    public Task<Rule> GetRule(int id)
    {
        // The indexer throws KeyNotFoundException for an unknown id before any task exists, so the
        // call itself throws.
        return _rules[id].AsTask();
    }

    public Task<int> GetRuleMaxPriority()
    {
        // Max over an empty int sequence throws InvalidOperationException, so with no rules this
        // call throws rather than returning a task.
        return _rules.Values.Select(p => p.Priority).Max().AsTask();
    }

    public Task<List<Rule>> GetRulesForBrowser(Browser browser)
    {
        // Filters on BrowserId equal to browser.Id; with the seed data Edge gets three rules and
        // Safari none.
        return _rules.Values.Where(p => p.BrowserId == browser.Id).ToList().AsTask();
    }

    public Task Remove(Rule rule)
    {
        return Tasks.ForVoid(_rules.Remove, rule.Id);
    }

    public Task<bool> TryRemoveRule(int ruleId)
    {
        return Tasks.ForArg(_rules.Remove, ruleId);
    }

    public Task Set(LicenseData license)
    {
        return Tasks.ForVoid(() =>
        {
            _license = license;
        });
    }

    public Task<LicenseData> GetLicense()
    {
        return _license.AsTask();
    }

    public Task<List<Config>> GetConfigs()
    {
        return _configs.Values.ToList().AsTask();
    }

    public Task<Config?> GetConfig(string id)
    {
        // An unknown id yields a completed task holding null rather than an exception, unlike
        // GetRule.
        return _configs.TryGetValue(id, out var setting) ? setting.AsTask() : Task.FromResult<Config?>(null);
    }

    public Task Add(Config setting)
    {
        return Tasks.ForVoid(_configs.Add, setting.Id, setting);
    }

    public Task Update(Config setting)
    {
        return Tasks.ForVoid(() => _configs[setting.Id] = setting);
    }
}
