/*
 * Runs an async action after a delay and cancels any earlier call that is still waiting, so a
 * burst of calls runs only the last action.
 */
namespace Obbevo.Application.Services;

using System;
using System.Threading;
using System.Threading.Tasks;


public sealed class Debouncer(TimeSpan delay)
{
    CancellationTokenSource _cts = new();
    readonly object _sync = new();

    public Task Debounce(Func<Task> action)
    {
        lock (_sync)
        {
            _cts.Cancel();
            _cts = new CancellationTokenSource();
            return DebounceCore(action, _cts.Token);
        }
    }

    private async Task DebounceCore(Func<Task> action, CancellationToken token)
    {
        try
        {
            // The token only cancels the wait; once an action has started, it runs to completion.
            await Task.Delay(delay, token);
            await action();
        }
        catch (TaskCanceledException)
        {
        }
    }
}
