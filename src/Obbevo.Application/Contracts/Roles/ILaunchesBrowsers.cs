using Obbevo.Domain;

namespace Obbevo.Application.Contracts.Roles;

public interface ILaunchesBrowsers
{
    /// <summary>
    /// Start the browser in another instance. Urls are passed to existing instance.
    /// If you open two windows of an existing instance, each window will have separated tabs that do not share.
    /// Using another instance will open a window with its own separated tabs.
    /// </summary>
    Task<bool> LaunchBrowserAsync(Browser browser, string url, Profile? profile = null, bool newInstance = false);
}
