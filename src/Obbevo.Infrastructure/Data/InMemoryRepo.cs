/*
 * Serves read-only queries from one snapshot of repository data supplied through SetIsReady, with
 * browsers, profiles, rules and configs indexed by id. Every read goes through WaitForReady, which
 * returns a fallback for that query (an empty list, null or 0) when no snapshot is ready or the
 * snapshot is null.
 */
namespace Obbevo.Infrastructure.Data;

using global::System.Threading.Tasks;

using Obbevo.Application.Contracts;
using Obbevo.Application.Services;
using Obbevo.Domain;
using Obbevo.Domain.Extensions;

public class InMemoryRepo : Repo, IInMemoryRepo
{
    /// <summary>
    /// Completed by the first SetIsReady call; its result is the indexed snapshot, or null when no
    /// data was given.
    /// </summary>
    private readonly TaskCompletionSource<IndexedRepoData?> _ready = new();

    public InMemoryRepo(IDb inMemDb, IEventService events) : base(inMemDb, events)
    {
    }

    public override Task<List<Browser>> GetBrowsers()
    {
        return WaitForReady(data => data.Browsers.Values.ToList(), []);
    }

    public override Task<List<Profile>> GetProfiles()
    {
        return WaitForReady(data => data.Profiles.Values.ToList(), []);
    }

    public override Task<List<Rule>> GetRules()
    {
        return WaitForReady(data => data.Rules.Values.ToList(), []);
    }

    public override Task<Rule?> GetRule(int id)
    {
        return WaitForReady(
            data => data.Rules.TryGetValue(id, out var rule) ? rule : null,
            null
        );
    }

    public override Task<int> GetRuleMaxPriority()
    {
        // The Any check makes an empty rule set return 0, because Max on an empty sequence throws;
        // with priorities 3 and 7 the result is 7.
        return WaitForReady(
            data => data.Rules.Values.Any() ? data.Rules.Values.Max(r => r.Priority) : 0,
            0
        );
    }

    public override Task<List<Rule>> GetRulesForBrowser(Browser browser)
    {
        return WaitForReady(
            data => data.Rules.Values.Where(r => r.BrowserId == browser.Id).ToList(),
            []
        );
    }

    public override Task<LicenseData?> GetLicense()
    {
        return WaitForReady(data => data.License, null);
    }

    public override Task<List<Config>> GetConfigs()
    {
        return WaitForReady(data => data.Configs.Values.ToList(), []);
    }

    public override Task<Config?> GetConfig(string id)
    {
        return WaitForReady(
            data => data.Configs.TryGetValue(id, out var cfg) ? cfg : null,
            null
        );
    }

    private async Task<T> WaitForReady<T>(Func<IndexedRepoData, T> method, T fallback)
    {
        // ExpiresIn bounds the wait to one second; a false result sends the caller to the fallback
        // without reading any data.
        var isReady = await _ready.Task.ExpiresIn(TimeSpan.FromSeconds(1));
        if (!isReady) return fallback;
        var data = await _ready.Task;
        return data is null ? fallback : method(data);
    }

    public async Task<bool> GetIsReady()
    {
        // True only when a non-null snapshot arrives within the wait, so SetIsReady(null) leaves
        // the repo reporting not ready.
        return await WaitForReady<IndexedRepoData?>(data => data, null) is not null;
    }

    public void SetIsReady(RepoData? value)
    {
        // Only the first call completes the task; later calls are ignored, so the first snapshot
        // stays for the object's lifetime.
        if (_ready.Task.IsCompleted) return;
        var indexed = value is null ? null : IndexedRepoData.FromRepoData(value);
        _ready.SetResult(indexed);
    }

    private record IndexedRepoData(
        Dictionary<string, Browser> Browsers,
        Dictionary<string, Profile> Profiles,
        Dictionary<int, Rule> Rules,
        Dictionary<string, Config> Configs,
        LicenseData? License
    )
    {
        public static IndexedRepoData FromRepoData(RepoData data)
        {
            return new IndexedRepoData(
                data.Browsers.ToDictionary(b => b.Id),
                data.Profiles.ToDictionary(p => p.Id),
                data.Rules.ToDictionary(r => r.Id),
                data.Configs.ToDictionary(c => c.Id),
                data.License
            );
        }
    }
}
