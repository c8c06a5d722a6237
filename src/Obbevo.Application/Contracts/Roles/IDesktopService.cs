/*
 * Declares one asynchronous query that yields a string for the active app.
 */
namespace Obbevo.Application.Contracts.Roles;

public interface IDesktopService
{
    Task<string> GetActiveAppAsync();
}
