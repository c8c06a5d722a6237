using Obbevo.Domain;
using System.Collections.Immutable;

namespace Obbevo.Application.Contracts.Roles;

public interface IFindsBrowsers
{
    Task<ImmutableDictionary<string, Browser>> FindBrowsersAsync();

    /// <summary>
    /// Get profiles of a given browser type.
    /// Returns an empty list if no profiles are found for the type.
    /// </summary>
    /// <param name="type">The type if browser</param>
    Task<List<Profile>> GetProfilesAsync(BrowserType type);
}
