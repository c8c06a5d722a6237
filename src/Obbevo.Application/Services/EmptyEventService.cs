/*
 * A no-op event service: publishing delivers nothing, and Subscribe never stores or calls the
 * handler it is given.
 */
namespace Obbevo.Application.Services;

using Obbevo.Application.Contracts;
using Obbevo.Domain;
using Obbevo.Domain.Events;
using System;
using System.Threading.Tasks;

public class EmptyEventService : IEventService, IDisposable, IEmptyPattern
{
    public Task PublishAsync(IEvent value) => Tasks.None;

    /// <summary>
    /// Disposing the returned subscription does nothing, since nothing was registered.
    /// </summary>
    public IDisposable Subscribe<T>(Func<T, Task> handler) where T : IEvent => new Subscriber(() => { });
    public IDisposable Subscribe<T>(Func<Task> handler) where T : IEvent => new Subscriber(() => { });
    public IDisposable Subscribe<T>(Action<T> handler) where T : IEvent => new Subscriber(() => { });

    public void Dispose()
    {

    }
}
