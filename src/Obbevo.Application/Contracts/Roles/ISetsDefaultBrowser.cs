/*
 * Sets, unsets, toggles or queries default-browser status for this application; each returns a
 * bool.
 */
using Obbevo.Domain;

namespace Obbevo.Application.Contracts.Roles;

public interface ISetsDefaultBrowser
{
    Task<bool> SetDefaultBrowserAsync();
    Task<bool> UnsetDefaultBrowserAsync();
    Task<bool> ToggleDefaultBrowserAsync();
    Task<bool> GetIsDefaultBrowserAsync();
}
