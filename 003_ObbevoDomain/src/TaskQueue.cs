using System.Collections.Concurrent;

namespace Obbevo.Domain;

public class TaskQueue
{
  public TaskQueue()
  {
    _ = Task.Run(async () => await Run());
  }

  public void Stop()
  {
    _canceler.Cancel();
    _canceler = new();
  }

  public Task Enqueue(Action method)
  {
    return Enqueue(() =>
    {
      method();
      return Tasks.None;
    });
  }

  public async Task<T> EnqueueAsync<T>(Func<Task<T>> method)
  {
    TaskCompletionSource<T> tcs = new();
      
    await Enqueue(async () =>
    {
      var res = await method();
      tcs.SetResult(res);
    });
    
    return await tcs.Task;
  }

  public Task Enqueue(Func<Task> method)
  {
    return Enqueue(method());
  }

  public Task Enqueue(Task t)
  {
    _queue.Enqueue(t);
    Spin();
    return t;
  }

  private void Spin()
  {
    if (!_enqueued.Task.IsCompleted)
    {
      _enqueued.SetResult();
    }
  }

  public async Task Run()
  {
    Stop();
    
    while (!_canceler.IsCancellationRequested)
    {
      await _enqueued.Task;
      _enqueued = new();

      while (_queue.TryDequeue(out var task))
      {
        await task;
      }
    }
  }

  private readonly ConcurrentQueue<Task> _queue = new();
  private TaskCompletionSource _enqueued = new();

  private CancellationTokenSource _canceler = new();
}
