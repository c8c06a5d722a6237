/*
 * Delivers published events to handlers registered per exact event type. Each Subscribe adds a
 * wrapped handler to the EventWrapper kept for T. PublishAsync looks that wrapper up by the
 * event's runtime type and runs all of its handlers together. Disposing the returned Subscriber
 * removes that handler again.
 */
namespace Obbevo.Application.Services;


using Obbevo.Domain;
using Obbevo.Domain.Events;
using Obbevo.Domain.Extensions;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

public class EventService : IEventService, IDisposable
{
    readonly ConcurrentDictionary<Type, EventWrapper> _events = new();
    readonly CancellationTokenSource _disposeCts = new();

    public void Dispose()
    {
        _disposeCts.Cancel();
    }

    /// <summary>
    /// The lookup uses value.GetType(), so a handler subscribed for a base type or an interface is
    /// not called for a derived event.
    /// </summary>
    public Task PublishAsync(IEvent value)
        => _events.TryGetValue(value.GetType(), out var wrappedEvent)
        ? wrappedEvent.InvokeAsync(value)
        : Tasks.None;

    public IDisposable Subscribe<T>(Func<T, Task> handler) where T : IEvent
        => _events
        .GetOrAdd(typeof(T), _ => new())
        .Add(handler);

    public IDisposable Subscribe<T>(Func<Task> handler) where T : IEvent
        => _events
        .GetOrAdd(typeof(T), _ => new())
        .Add(handler);

    public IDisposable Subscribe<T>(Action<T> handler) where T : IEvent
        => _events
        .GetOrAdd(typeof(T), _ => new())
        .Add(handler);
}

internal class EventWrapper
{
    private event Func<IEvent, Task>? Event;

    public async Task InvokeAsync(IEvent value)
    {
        if (Event is null)
            return;

        // Every handler is started and then awaited together; if any handler throws, the task
        // returned by PublishAsync faults.
        await Task.WhenAll(Event.GetInvocationList().Select(d => ((Func<IEvent, Task>)d)(value)));
    }

    public IDisposable Add<T>(Func<T, Task> handler)
    {
        // The cast to T holds because the wrapper is keyed on typeof(T) and found through the
        // event's runtime type, so only events of exactly that type reach it.
        async Task Handler(IEvent obj) => await handler((T)obj);
        Event += Handler;
        return new Subscriber(() => Event -= Handler);
    }

    public IDisposable Add(Func<Task> handler)
    {
        async Task Handler(IEvent obj) => await handler();
        Event += Handler;
        return new Subscriber(() => Event -= Handler);
    }

    public IDisposable Add<T>(Action<T> handler)
    {
        Task Handler(IEvent obj)
        {
            handler((T)obj);
            return Tasks.None;
        }
        Event += Handler;
        return new Subscriber(() => Event -= Handler);
    }
}

internal class Subscriber : IDisposable
{
    readonly Action _unsubscribe;

    public Subscriber(Action unsubscribe)
    {
        _unsubscribe = unsubscribe;
    }

    public void Dispose()
    {
        _unsubscribe();
    }
}
