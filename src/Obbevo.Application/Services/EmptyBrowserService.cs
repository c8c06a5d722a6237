/*
 * Gives do-nothing versions of the browser discovery, launch and default-browser roles, which
 * return empty collections and report success without touching any browser.
 */
namespace Obbevo.Application.Services;


using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;
using Obbevo.Domain.Extensions;
using System.Collections.Immutable;
using System.Threading.Tasks;
using System.Collections.Generic;

public class EmptyBrowserService
    : IFindsBrowsers
    , ILaunchesBrowsers
    , ISetsDefaultBrowser
    , IEmptyPattern
{
    public Task<ImmutableDictionary<string, Browser>> FindBrowsersAsync()
        => ImmutableDictionary<string, Browser>.Empty.AsTask();

    public Task<List<Profile>> GetProfilesAsync(BrowserType type)
        => new List<Profile>().AsTask();

    /// <summary>
    /// Reports success although nothing is launched, so callers carry on as if the browser had
    /// opened.
    /// </summary>
    public Task<bool> LaunchBrowserAsync(Browser browser, string url, Profile? profile = null, bool newInstance = false)
        => true.AsTask();

    public Task<bool> SetDefaultBrowserAsync()
        => true.AsTask();

    public Task<bool> ToggleDefaultBrowserAsync()
        => true.AsTask();

    /// <summary>
    /// Answers true unconditionally, so any default-browser check passes.
    /// </summary>
    public Task<bool> GetIsDefaultBrowserAsync()
        => true.AsTask();

    public Task<bool> UnsetDefaultBrowserAsync()
        => true.AsTask();
}
