/*
 * Result of IConfig.Set: value added, replaced, or already equal.
 */
namespace Obbevo.Application.Contracts;

public enum ConfigSetResult
{
    Added,
    Updated,
    Unchanged,
}
