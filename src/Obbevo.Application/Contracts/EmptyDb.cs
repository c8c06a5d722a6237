/*
 * A database that runs no queries or effects: plain queries yield default of T, timed queries
 * yield the caller's fallback, and effects finish at once.
 */
using Obbevo.Domain;

namespace Obbevo.Application.Contracts;

public class EmptyDb : IDb, IEmptyPattern
{
    public Task<T> QueryAsync<T>(Func<IAppDbContext, Task<T>> query) => default(T)!.AsTask();
    public Task<T> QueryAsync<T>(Func<IAppDbContext, Task<T>> query, TimeSpan timeout, T fallback) => fallback.AsTask();
    public Task EffectAsync(Func<IAppDbContext, Task> effect) => Tasks.None;
    public Task EffectAsync(Action<IAppDbContext> effect) => Tasks.None;
}
