/*
 * Stands in for IDesktopService by reporting an empty string as the active app, with no lookup.
 */
using Obbevo.Domain.Extensions;

namespace Obbevo.Application.Contracts.Roles;

public class EmptyDesktopService : IDesktopService
{
    public Task<string> GetActiveAppAsync()
    {
        return string.Empty.AsTask();
    }
}
