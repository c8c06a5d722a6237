/*
 * ISyncsSystem whose three methods do nothing and return Tasks.None; it also implements
 * IEmptyPattern.
 */
using Obbevo.Domain;

namespace Obbevo.Application.Contracts.Roles;

public class EmptySystemSyncService : ISyncsSystem, IEmptyPattern
{
    public Task Run()
    {
        return Tasks.None;
    }

    public Task SetDefaultBrowserAsync()
    {
        return Tasks.None;
    }

    public Task SyncWithSystem()
    {
        return Tasks.None;
    }
}
