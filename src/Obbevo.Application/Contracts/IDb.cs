/*
 * Runs queries and effects against an IAppDbContext; one QueryAsync overload also takes a timeout
 * and fallback value.
 */
namespace Obbevo.Application.Contracts;

public interface IDb
{
    Task<T> QueryAsync<T>(Func<IAppDbContext, Task<T>> query);
    Task<T> QueryAsync<T>(Func<IAppDbContext, Task<T>> query, TimeSpan timeout, T fallback);
    Task EffectAsync(Func<IAppDbContext, Task> effect);
    Task EffectAsync(Action<IAppDbContext> effect);
}
