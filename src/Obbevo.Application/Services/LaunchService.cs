/*
 * Turns URL arguments into browser launches. For each URL it picks the first rule whose regex
 * matches and resolves that rule's browser and profile from the repo. It then publishes the match
 * as an event, shows a notification and asks the launcher to open the URL with that browser and
 * profile.
 */
namespace Obbevo.Application.Services;

using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;
using Obbevo.Domain.Events;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;


public class LaunchService(IRepo repo, INotifies notifier, ILaunchesBrowsers launcher, ILicenseService license, IEventService events, ILogger<LaunchService> log)
    : ILaunchesUrls
{
    /// <summary>
    /// Returned for a blank URL, when no rule matches, or when there is no browser to fall back to;
    /// LaunchAsync recognises it by Browser.Unknown's Id and skips that URL.
    /// </summary>
    public LaunchMatch NoMatch { get; } = new(Rule.None, Browser.Unknown, Profile.None);

    public async Task LaunchAsync(string[] args)
    {
        log.LogInformation($"LaunchAsync({string.Join(", ", args)})");
        if (args.Length is 0)
            return; // Nothing to do without args
        var licensed = await license.CheckLicenseAsync();
        var licenseNag = licensed ? string.Empty : "(Unlicensed)";

        // When unlicensed, a fixed URL is placed in front of the arguments so it is handled first,
        // and every log line and notification carries the "(Unlicensed)" tag.
        if (!licensed)
        {
            string[] urls = ["https://www.product.example", .. args];
            args = urls;
        }

        foreach (var url in args)
        {
            var match = await GetMatchAsync(url);

            if (match.Browser.Id == Browser.Unknown.Id)
            {
                log.LogWarning("No match for URL: {url}", url);
                continue;
            }

            log.LogInformation("{licenseNag} Opening {browserName} with URL: {url}", licenseNag, match.Browser.CosmeticName, url);

            await notifier.NotifyAsync($"{licenseNag} Opening {match.Browser.CosmeticName}", $"URL: {url}");

            await launcher.LaunchBrowserAsync(match.Browser, url, match.Profile);
        }
    }

    public async Task<LaunchMatch> GetMatchAsync(string url)
    {
        var match = await GetMatchCoreAsync(url);
        await events.PublishAsync(new LaunchMatchEvent.Created(match));
        return match;
    }

    private async Task<LaunchMatch> GetMatchCoreAsync(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return NoMatch;
        var rules = await repo.GetRules();
        // ToDictionary throws if two rules, browsers or profiles share an Id.
        var rulesById = rules.ToDictionary(r => r.Id);
        var browsers = await repo.GetBrowsers();
        var browserById = browsers.ToDictionary(b => b.Id);
        var profiles = await repo.GetProfiles();
        var profileById = profiles.ToDictionary(p => p.Id);

        var rule = rulesById.Values
            .FirstOrDefault(rule => Regex.IsMatch(url, rule.Pattern));
        if (rule is null)
            return NoMatch;

        // A rule with a null or unknown BrowserId falls back to the first browser the dictionary
        // yields, so only an empty browser list gives NoMatch here.
        if (!browserById.TryGetValue(rule.BrowserId ?? string.Empty, out var browser))
            browser = browserById.Values.FirstOrDefault();
        if (browser is null)
            return NoMatch;

        // A null or unknown ProfileId falls back to a profile of the chosen browser; the result
        // may still be null, and the returned match then carries no profile.
        if (!profileById.TryGetValue(rule.ProfileId ?? string.Empty, out var profile))
        {
            profile = profileById.Values.FirstOrDefault(p => p.BrowserId == browser.Id);
            log.LogWarning("Profile {expectedId} not found, falling back to {fallbackId}", rule.ProfileId, profile?.Name ?? "no profile");
        }

        return new(rule, browser, profile);
    }
}
