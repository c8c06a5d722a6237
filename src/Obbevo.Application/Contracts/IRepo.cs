/*
 * Storage contract for browsers, rules, profiles, configs and the license, all asynchronous. Adds,
 * updates and removes work on whole entities; only browsers also have a TryRemove by Id here.
 */
using Obbevo.Domain;

namespace Obbevo.Application.Contracts;

public interface IRepo
{
    Task Add(Browser browser);
    Task Add(IEnumerable<Browser> browsers);
    Task Update(Browser browser);
    Task<List<Browser>> GetBrowsers();
    Task Remove(Browser browser);
    Task<bool> TryRemoveBrowser(string browserId);

    Task Add(Rule rule);
    Task Update(Rule rule);
    Task<List<Rule>> GetRules();
    /// <summary>
    /// EmptyRepo throws for an unknown id rather than returning a null.
    /// </summary>
    Task<Rule> GetRule(int id);
    Task<int> GetRuleMaxPriority();
    Task<List<Rule>> GetRulesForBrowser(Browser browser);
    Task Remove(Rule rule);

    Task Add(Profile profile);
    Task Add(IEnumerable<Profile> profiles);
    Task Update(Profile profile);
    Task Update(IEnumerable<Profile> profiles);
    Task<List<Profile>> GetProfiles();
    Task Remove(Profile profile);

    /// <summary>
    /// Nullable, since no license may have been stored yet.
    /// </summary>
    Task<LicenseData?> GetLicense();
    Task Set(LicenseData license);

    Task<List<Config>> GetConfigs();
    Task<Config?> GetConfig(string id);
    Task Add(Config setting);
    Task Update(Config setting);
}
