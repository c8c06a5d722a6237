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
    // Not started here: Run starts it once the work queued before it has ended.
    var work = new Task<Task>(method);
    Enqueue(work);
    return work.Unwrap();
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
      _enqueued.TrySetResult();
    }
  }

  public async Task Run()
  {
    Stop();
    // This run's own source: a later Stop cancels it before putting a fresh one in its place.
    var canceler = _canceler;
    
    while (!canceler.IsCancellationRequested)
    {
      await _enqueued.Task;
      _enqueued = new();

      while (_queue.TryDequeue(out var task))
      {
        if (task.Status == TaskStatus.Created)
          task.Start();
        // A failure reaches the one who enqueued it; the queue goes on.
        await Task.WhenAny(task is Task<Task> work ? work.Unwrap() : task);
      }
    }
  }

  private readonly ConcurrentQueue<Task> _queue = new();
  private TaskCompletionSource _enqueued = new();

  private CancellationTokenSource _canceler = new();
}
