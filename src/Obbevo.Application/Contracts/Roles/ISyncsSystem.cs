using Obbevo.Domain;

namespace Obbevo.Application.Contracts.Roles;

/// <summary>
/// Syncs data with OS settings.
/// </summary>
public interface ISyncsSystem
{
    Task Run();

    /// <summary>
    /// Sets this application (e.g Obbevo) as the system DEFAULT BROWSER.
    /// </summary>
    Task SetDefaultBrowserAsync();


    /// <summary>
    /// Ex: Syncs browser entries with profile entries.
    /// </summary>
    Task SyncWithSystem();
}
