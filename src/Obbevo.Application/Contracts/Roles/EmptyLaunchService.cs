/*
 * ILaunchesUrls that does nothing: any URL matches Rule.None, Browser.Unknown and Profile.None,
 * and LaunchAsync just returns Tasks.None.
 */
using Obbevo.Domain;
using Obbevo.Domain.Extensions;

namespace Obbevo.Application.Contracts.Roles;

public class EmptyLaunchService : ILaunchesUrls, IEmptyPattern
{
    public Task<LaunchMatch> GetMatchAsync(string url)
    {
        return new LaunchMatch(Rule.None, Browser.Unknown, Profile.None).AsTask();
    }

    public Task LaunchAsync(string[] args)
    {
        return Tasks.None;
    }
}
