/*
 * Finds the rule, browser and profile matching a URL, and launches from command arguments.
 */
using Obbevo.Domain;

namespace Obbevo.Application.Contracts.Roles;

public interface ILaunchesUrls
{
    Task<LaunchMatch> GetMatchAsync(string url);
    Task LaunchAsync(string[] args);
}
