using Obbevo.Domain.Events;

namespace Obbevo.Application.Services;

public interface IEventService : IDisposable
{
    Task PublishAsync(IEvent value);

    /// <summary>
    /// Subscribes to an event of type T asynchronously and invokes the specified event handler when the event is published.
    /// </summary>
    /// <typeparam name="T">The type of event to subscribe to.</typeparam>
    /// <param name="handler">The event handler to be invoked when the event is published.</param>
    /// <returns>A disposable object representing the subscription.</returns>
    IDisposable Subscribe<T>(Func<T, Task> handler) where T : IEvent;
    IDisposable Subscribe<T>(Func<Task> handler) where T : IEvent;
    IDisposable Subscribe<T>(Action<T> handler) where T : IEvent;
}

public enum ServiceState
{
    Stopped, Starting, Started
}
