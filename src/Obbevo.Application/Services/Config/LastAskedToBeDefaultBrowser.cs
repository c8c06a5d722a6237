/*
 * Records, as a DateTime setting, when the default-browser prompt was last shown, using
 * default(DateTime) to mean never.
 */
using Obbevo.Application.Contracts;

namespace Obbevo.Application.Services.Config;

public class LastAskedToBeDefaultBrowser : Config<DateTime>
{
    private ITime _time;

    public LastAskedToBeDefaultBrowser(IRepo repo, ITime time) : base(nameof(LastAskedToBeDefaultBrowser), default, repo)
    {
        _time = time;
    }

    /// <summary>
    /// Each read goes through Value, so it queries the repository.
    /// </summary>
    public bool IsSet => Value != default;

    public void Set()
    {
        // Stores the current time from ITime, which makes IsSet true from then on.
        Value = _time.Get();
    }
}
