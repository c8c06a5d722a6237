/*
 * One typed setting, read through Value or async Get, written by Set.
 */
using Obbevo.Domain;

namespace Obbevo.Application.Contracts;

public interface IConfig<T>
{
    T Value { get; set; }

    Task<T> Get();
    Task<ConfigSetResult> Set(T value);
}
