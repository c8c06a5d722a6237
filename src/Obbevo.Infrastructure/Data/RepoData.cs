/*
 * Gathers five repository results into one record by starting every fetch before awaiting any,
 * then unpacking the finished tasks in constructor order.
 */
using Obbevo.Application.Contracts;
using Obbevo.Domain;

namespace Obbevo.Infrastructure.Data;

public record RepoData(
    List<Browser> Browsers,
    List<Profile> Profiles,
    List<Rule> Rules,
    List<Config> Configs,
    LicenseData License
)
{
    public static async Task<RepoData> FromRepoAsync(IRepo repo)
    {
        var browsersTask = repo.GetBrowsers();
        var profilesTask = repo.GetProfiles();
        var rulesTask = repo.GetRules();
        var configsTask = repo.GetConfigs();
        var licenseTask = repo.GetLicense();

        // If any fetch faults, this await rethrows its exception and no record is built.
        await Task.WhenAll(browsersTask, profilesTask, rulesTask, configsTask, licenseTask);

        // Every task has already completed here, so each await only unwraps its result.
        var browsers = await browsersTask;
        var profiles = await profilesTask;
        var rules = await rulesTask;
        var configs = await configsTask;
        var license = await licenseTask;

        return new RepoData(browsers, profiles, rules, configs, license);
    }
}
