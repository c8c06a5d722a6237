/*
 * Stores one setting under a fixed id through the repository, falling back to a default while no
 * row exists. Set compares the stored row with the new one, writes only when they differ, and
 * raises a Value change notification after each add or update.
 */
using Obbevo.Application.Contracts;
using Obbevo.Domain;

namespace Obbevo.Application.Services.Config;

public class Config<T>(string id, T defaultValue, IRepo repo) : HasProperties, IConfig<T>
{
    public T Value
    {
        // Runs the async path on the thread pool and waits on it via Await, so callers get a
        // synchronous property.
        get => Task.Run(Get).Await();
        set => Task.Run(() => Set(value)).Await();
    }

    public async Task<T> Get()
    {
        var dbConfig = await repo.GetConfig(id);
        // The default is returned only when no row exists, and nothing is written at that point.
        return dbConfig is null ? defaultValue : dbConfig.Map<T>();
    }

    public async Task<ConfigSetResult> Set(T value)
    {
        var existing = await repo.GetConfig(id);
        var next = Domain.Config.From(id, value);

        // Equal rows mean nothing is written and no notification is raised.
        if (existing is not null && existing.Equals(next))
        {
            return ConfigSetResult.Unchanged;
        }

        if (existing is null)
        {
            await repo.Add(next);
            NotifyPropertyChanged(nameof(Value));
            return ConfigSetResult.Added;
        }

        await repo.Update(next);
        NotifyPropertyChanged(nameof(Value));
        return ConfigSetResult.Updated;
    }
}
