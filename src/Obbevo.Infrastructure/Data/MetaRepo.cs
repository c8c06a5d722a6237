/*
 * Routes repository reads either to an in-memory snapshot or to the database repository, and sends
 * every write straight to the database repository. Init joins the two sides: a background task
 * loads a saved snapshot from RepoSerializer.FilePath into the in-memory repo, and each
 * DbEvent.Mutated event re-reads the database repo and saves a fresh snapshot to the same file.
 * Each read picks its target again through GetRepo, so reads move to the database once
 * AppDbContext reports ready.
 */
namespace Obbevo.Infrastructure.Data;

using global::System.Threading.Tasks;

using Obbevo.Application.Contracts;
using Obbevo.Application.Services;
using Obbevo.Domain;
using Obbevo.Domain.Events;
using Obbevo.Domain.Extensions;

/// <summary>
///     This class is responsible for deciding if the InMemoryRepo or the DbRepo should be used.
///     The InMemoryRepo is used until the dbRepo is ready.
/// </summary>
public class MetaRepo : IRepo
{
    private readonly IDbRepo _dbRepo;
    private readonly IInMemoryRepo _inMemRepo;
    private readonly IEventService _events;
    /// <summary>
    /// Handles the snapshot file that both the startup load and the mutation handler use.
    /// </summary>
    private readonly IRepoSerializer _serializer;

    public MetaRepo(IDbRepo dbRepo, IInMemoryRepo inMemRepo, IEventService events, IRepoSerializer serializer)
    {
        _dbRepo = dbRepo;
        _inMemRepo = inMemRepo;
        _events = events;
        _serializer = serializer;
    }

    private async Task<IRepo> GetRepo()
    {
        // The database check comes first, so once AppDbContext.IsReady is true the in-memory repo
        // is not consulted and its readiness wait is skipped; before that, a missing or null
        // snapshot also leads to the database repo.
        var useInMemory = !AppDbContext.IsReady && await _inMemRepo.GetIsReady();
        return useInMemory ? _inMemRepo : _dbRepo;
    }

    public void Init()
    {
        // Each mutation rebuilds the whole snapshot from the database repo, so the file holds the
        // state after the latest handled change.
        _events.Subscribe(async (DbEvent.Mutated _) =>
        {
            var data = await RepoData.FromRepoAsync(_dbRepo);
            await _serializer.SaveAsync(data, RepoSerializer.FilePath);
        });
        
        // The load is not awaited, so Init returns at once; until SetIsReady runs, GetRepo finds
        // the in-memory repo not ready and uses the database repo.
        Task.Run(async () =>
        {
            var data = await _serializer.LoadAsync(RepoSerializer.FilePath);
            _inMemRepo.SetIsReady(data);
        });
    }

    /// <summary>
    /// Each read resolves its target repo first and then runs the same query on it.
    /// </summary>
    public Task<List<Browser>> GetBrowsers()
    {
        return GetRepo().ChainAsync(repo => repo.GetBrowsers());
    }

    public Task<List<Profile>> GetProfiles()
    {
        return GetRepo().ChainAsync(repo => repo.GetProfiles());
    }

    public Task<List<Rule>> GetRules()
    {
        return GetRepo().ChainAsync(repo => repo.GetRules());
    }

    public Task<Rule?> GetRule(int id)
    {
        return GetRepo().ChainAsync(repo => repo.GetRule(id));
    }

    public Task<int> GetRuleMaxPriority()
    {
        return GetRepo().ChainAsync(repo => repo.GetRuleMaxPriority());
    }

    public Task<List<Rule>> GetRulesForBrowser(Browser browser)
    {
        return GetRepo().ChainAsync(repo => repo.GetRulesForBrowser(browser));
    }

    public Task<LicenseData?> GetLicense()
    {
        return GetRepo().ChainAsync(repo => repo.GetLicense());
    }

    public Task<List<Config>> GetConfigs()
    {
        return GetRepo().ChainAsync(repo => repo.GetConfigs());
    }

    public Task<Config?> GetConfig(string id)
    {
        return GetRepo().ChainAsync(repo => repo.GetConfig(id));
    }

    /// <summary>
    /// Writes bypass GetRepo and always go to the database repo; the in-memory snapshot is not
    /// updated, and the file changes only when a DbEvent.Mutated event is raised.
    /// </summary>
    public Task Add(Browser browser)
    {
        return _dbRepo.Add(browser);
    }

    public Task Add(IEnumerable<Browser> browsers)
    {
        return _dbRepo.Add(browsers);
    }

    public Task Update(Browser browser)
    {
        return _dbRepo.Update(browser);
    }

    public Task Remove(Browser browser)
    {
        return _dbRepo.Remove(browser);
    }

    public Task<bool> TryRemoveBrowser(string browserId)
    {
        return _dbRepo.TryRemoveBrowser(browserId);
    }

    public Task Add(Profile profile)
    {
        return _dbRepo.Add(profile);
    }

    public Task Add(IEnumerable<Profile> profiles)
    {
        return _dbRepo.Add(profiles);
    }

    public Task Update(Profile profile)
    {
        return _dbRepo.Update(profile);
    }

    public Task Update(IEnumerable<Profile> profiles)
    {
        return _dbRepo.Update(profiles);
    }

    public Task Remove(Profile profile)
    {
        return _dbRepo.Remove(profile);
    }

    public Task Add(Rule rule)
    {
        return _dbRepo.Add(rule);
    }

    public Task Update(Rule rule)
    {
        return _dbRepo.Update(rule);
    }

    public Task Remove(Rule rule)
    {
        return _dbRepo.Remove(rule);
    }

    public Task Add(Config setting)
    {
        return _dbRepo.Add(setting);
    }

    public Task Update(Config setting)
    {
        return _dbRepo.Update(setting);
    }

    public Task Set(LicenseData license)
    {
        return _dbRepo.Set(license);
    }
}
