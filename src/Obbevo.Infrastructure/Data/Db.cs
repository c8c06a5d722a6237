using Microsoft.EntityFrameworkCore;
using Obbevo.Application;
using Obbevo.Application.Contracts;
using Obbevo.Application.Services;
using Obbevo.Domain;
using Obbevo.Domain.Events;
using Obbevo.Domain.Extensions;

namespace Obbevo.Infrastructure.Data;

/// <summary>
/// Runs each query and effect on a fresh context, after the schema has been created once.
/// Every effect saves and then publishes DbEvent.Mutated.
/// </summary>
public class Db(IDbContextFactory<AppDbContext> factory, IEventService events) : IDb
{
    private readonly AtomicRunner _schema = new();

    private Task EnsureCreatedAsync() => _schema.Run(async () =>
    {
        Directory.CreateDirectory(Env.AppDir);
        await using var ctx = factory.CreateDbContext();
        await ctx.Database.EnsureCreatedAsync();
        AppDbContext.IsReady = true;
    });

    public async Task<T> QueryAsync<T>(Func<IAppDbContext, Task<T>> query)
    {
        await EnsureCreatedAsync();
        await using var ctx = factory.CreateDbContext();
        return await query(ctx);
    }

    public async Task<T> QueryAsync<T>(Func<IAppDbContext, Task<T>> query, TimeSpan timeout, T fallback)
    {
        // The schema is made before the time starts, so only the query itself can run out of it.
        await EnsureCreatedAsync();
        var task = QueryAsync(query);
        return await task.ExpiresIn(timeout) ? await task : fallback;
    }

    public Task EffectAsync(Action<IAppDbContext> effect) =>
        EffectAsync(ctx =>
        {
            effect(ctx);
            return Tasks.None;
        });

    public async Task EffectAsync(Func<IAppDbContext, Task> effect)
    {
        await EnsureCreatedAsync();
        await using (var ctx = factory.CreateDbContext())
        {
            await effect(ctx);
            await ctx.SaveAsync();
        }

        await events.PublishAsync(new DbEvent.Mutated());
    }
}
