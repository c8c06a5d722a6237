/*
 * Brings the stored browsers, profiles and rules into line with what is installed on the machine,
 * and offers once to become the default browser. Run starts a background task that first handles
 * the default-browser prompt and then runs SyncWithSystem, which syncs browsers, then their
 * profiles, then makes sure a catch-all rule exists. Browsers that have disappeared are removed,
 * and their rules move to a browser that is still installed. Profiles that have disappeared are
 * removed, and their rules are cleared to ProfileId.None. Any exception in the chain is logged and
 * not rethrown.
 */
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;

using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

namespace Obbevo.Application.Services;

public class SystemSyncService(
    ISetsDefaultBrowser defaulter,
    IFindsBrowsers finder,
    Config.LastAskedToBeDefaultBrowser lastAskedToBeDefault,
    IRepo repo,
    ILogger<SystemSyncService> log
) : ISyncsSystem
{
    public Task Run()
    {
        // The task is not awaited, so Run returns at once and callers never see sync failures.
        Task.Run(async () =>
        {
            try
            {
                await SetDefaultBrowserAsync();
                await SyncWithSystem();
            }
            catch (Exception e)
            {
                log.LogError("Problem syncing with the system: {exception}", e);
            }
        });

        return Tasks.None;
    }

    public async Task SetDefaultBrowserAsync()
    {
        // The timestamp is written before any check, so even a failed prompt is never repeated.
        if (AlreadySetDefaultBrowser())
        {
            return;
        }

        // On macOS both default-browser calls are routed through Threads.Main.Run, and elsewhere
        // they are awaited directly.
        if (await (Env.IsMac
            ? Threads.Main.Run(defaulter.GetIsDefaultBrowserAsync)
            : defaulter.GetIsDefaultBrowserAsync()))
        {
            return;
        }

        // The result is discarded, so a refusal is not retried.
        _ = await (Env.IsMac
            ? Threads.Main.Run(defaulter.SetDefaultBrowserAsync)
            : defaulter.SetDefaultBrowserAsync());
    }

    private bool AlreadySetDefaultBrowser()
    {
        if (lastAskedToBeDefault.IsSet)
        {
            return true;
        }

        // Only the first call returns false, and it records the time as a side effect.
        lastAskedToBeDefault.Set();
        return false;
    }

    public async Task SyncWithSystem()
    {
        var foundBrowsers = await finder.FindBrowsersAsync();
        // Browsers are synced before profiles, so profile rows never refer to a browser that has
        // not been added yet.
        await SyncBrowsers(foundBrowsers);
        await SyncProfiles(foundBrowsers);
        await EnsureCatchAllRule([.. foundBrowsers.Values]);
    }

    private async Task SyncBrowsers(IDictionary<string, Browser> foundBrowsers)
    {
        var knownBrowsers = (await repo.GetBrowsers()).ToDictionary(b => b.Id);
        await SyncRemovedBrowsers(foundBrowsers, knownBrowsers);
        await SyncAddedBrowsers(foundBrowsers, knownBrowsers);
    }

    /// <summary>
    /// A browser is treated as removed when it is stored but no longer found, unless its Type is
    /// Custom. Custom browsers are never removed here.
    /// </summary>
    private async Task SyncRemovedBrowsers(
        IDictionary<string, Browser> foundBrowsers,
        Dictionary<string, Browser> knownBrowsers
    )
    {
        var removedBrowserIds = knownBrowsers
            .Keys
            .Where(id => foundBrowsers.ContainsKey(id) is false && knownBrowsers[id].Type is not BrowserType.Custom)
            .ToList();

        if (removedBrowserIds.Count is 0)
        {
            return;
        }

        var rules = await GetRulesByBrowserId();
        foreach (var id in removedBrowserIds)
        {
            if (rules.TryGetValue(id, out var rulesOfBrowser))
            {
                foreach (var r in rulesOfBrowser)
                {
                    // Each rule is reassigned to the first stored id that is still found. For
                    // example, with stored A, B and C and only C found, the rule gets C. If none
                    // are found, the id becomes null.
                    r.BrowserId = knownBrowsers.Keys.FirstOrDefault(foundBrowsers.ContainsKey);
                    await repo.Update(r);
                }
            }

            await repo.Remove(knownBrowsers[id]);
        }
    }

    private async Task SyncAddedBrowsers(
        IDictionary<string, Browser> foundBrowsers,
        Dictionary<string, Browser> knownBrowsers
    )
    {
        // The result is keyed by id only to feed the Values into a single batch Add.
        var browsersToAdd = foundBrowsers
            .Values
            .Where(b => !knownBrowsers.ContainsKey(b.Id))
            .ToDictionary(b => b.Id);

        await repo.Add(browsersToAdd.Values);
    }

    private async Task SyncProfiles(IDictionary<string, Browser> foundBrowsers)
    {
        // The finder is asked for the profiles of each found browser's Type, and each resulting
        // Profile is tagged with that browser's Id.
        var foundProfiles = await foundBrowsers
            .Values
            .SelectAsync(async b => new { Browser = b, Profiles = await finder.GetProfilesAsync(b.Type) });

        var foundProfileMap = foundProfiles
            .ToDictionary(
                pair => pair.Browser,
                pair => pair
                    .Profiles
                    .Select(prof => new Profile(prof.Name, prof.CosmeticName, pair.Browser.Id))
                    .ToList()
            );

        var knownProfiles = await repo.GetProfiles();
        var knownProfileMap = knownProfiles.ToDictionary(p => p.Id);

        // Update runs last and compares against the snapshot taken before Add. Newly added
        // profiles are absent from that snapshot, so they are not updated again.
        await SyncRemovedProfiles(foundProfileMap, knownProfileMap);
        await SyncAddedProfiles(foundProfileMap, knownProfileMap);
        await SyncUpdatedProfiles(foundProfileMap, knownProfileMap);
    }

    private async Task SyncRemovedProfiles(
        IDictionary<Browser, List<Profile>> foundProfiles,
        IDictionary<string, Profile> knownProfileMap
    )
    {
        // ToDictionary throws on a duplicate profile Id across browsers, which ends the sync in
        // Run's catch.
        var allFoundProfiles = foundProfiles.Values.SelectMany(p => p).ToDictionary(p => p.Id);
        var removedProfileIds = knownProfileMap
            .Keys
            .Where(id => allFoundProfiles.ContainsKey(id) is false)
            .ToList();

        if (removedProfileIds.Count is 0)
        {
            return;
        }

        var rules = await GetRulesByProfileId();
        foreach (var id in removedProfileIds)
        {
            if (rules.TryGetValue(id, out var rulesOfProfile))
            {
                foreach (var r in rulesOfProfile)
                {
                    // The rule stays in place but loses its profile.
                    r.ProfileId = ProfileId.None.Value;
                    await repo.Update(r);
                }
            }

            await repo.Remove(knownProfileMap[id]);
        }
    }

    private async Task SyncUpdatedProfiles(
        IDictionary<Browser, List<Profile>> foundProfileMap,
        IDictionary<string, Profile> knownProfileMap
    )
    {
        // A profile qualifies only if it is already stored and its Name or CosmeticName has
        // changed. For example, stored Default/Work against found Default/Office is updated.
        var profilesToUpdate = foundProfileMap.ToDictionary(
            pair => pair.Key,
            pair => pair.Value
                .Where(p =>
                    knownProfileMap.ContainsKey(p.Id)
                    && (
                        knownProfileMap[p.Id].CosmeticName != p.CosmeticName
                        || knownProfileMap[p.Id].Name != p.Name
                    )
                )
                .ToList()
        );

        await repo.Update(profilesToUpdate.Values.SelectMany(p => p));
    }

    private async Task SyncAddedProfiles(
        IDictionary<Browser, List<Profile>> foundProfileMap,
        IDictionary<string, Profile> knownProfileMap
    )
    {
        var profilesToAdd = foundProfileMap.ToDictionary(
            pair => pair.Key,
            pair => pair.Value.Where(p => knownProfileMap.ContainsKey(p.Id) is false).ToList()
        );

        await repo.Add(profilesToAdd.Values.SelectMany(p => p));
    }

    private async Task<Dictionary<string, List<Rule>>> GetRulesByBrowserId()
    {
        var rules = await repo.GetRules();
        var rulesByBrowserId = rules
            .GroupBy(rule => rule.BrowserId ?? "")
            .ToDictionary(group => group.Key, group => group.ToList());

        return rulesByBrowserId;
    }

    private async Task<Dictionary<string, List<Rule>>> GetRulesByProfileId()
    {
        var rules = await repo.GetRules();
        var rulesByProfileId = rules
            .GroupBy(rule => rule.ProfileId ?? "")
            .ToDictionary(group => group.Key, group => group.ToList());

        return rulesByProfileId;
    }

    private async Task EnsureCatchAllRule(List<Browser> browsers)
    {
        // With no browsers there is nothing to point a catch-all at, so none is created.
        if (browsers.Count is 0)
        {
            return;
        }

        // Any existing rule with the catch-all pattern counts, whatever browser it targets.
        var hasCatchAll = (await repo.GetRules()).Any(rule => rule.Pattern == Rule.CatchAll.Pattern);

        if (hasCatchAll)
        {
            return;
        }

        // The browser used is the first one in the finder's dictionary order.
        var catchAll = Rule.CatchAllWith(browsers.First());
        await repo.Add(catchAll);
    }
}
