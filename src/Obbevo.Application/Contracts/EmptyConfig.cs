using Obbevo.Domain;

namespace Obbevo.Application.Contracts;

public class EmptyConfig<T> : IConfig<T>, IEmptyPattern
{
    public T Value { get; set; } = default!;

    public Task<T> Get() => Value.AsTask();

    public Task<ConfigSetResult> Set(T value)
    {
        Value = value;
        // The value is stored anyway, so a later Get returns it even though Unchanged is reported.
        return ConfigSetResult.Unchanged.AsTask();
    }
}
