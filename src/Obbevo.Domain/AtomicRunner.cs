/*
 * Starts an async method once and shares its task: Run keeps the first method's task under a
 * semaphore, and AfterSingletonPrecondition awaits it before running synchronous work.
 */
namespace Obbevo.Domain;

public class AtomicRunner
{
  public async Task Run(Func<Task> method)
  {
    if (_runTask is not null)
    {
      await _runTask;
      return;
    }
    
    await _sem.WaitAsync();
    
    try
    {
      if (_runTask is null)
      {
        _runTask = method();
      }
      
      if (_preconditionTask is null)
      {
        _preconditionTask = _runTask;
      }
    }
    finally
    {
      _sem.Release();
    }
    
    await _runTask;
  }
  
  public async Task<T> AfterSingletonPrecondition<T>(Func<Task> precondition, Func<T> work)
  {
    // Whatever task Run started first counts as the precondition, so a precondition passed after
    // that is never run.
    await (_preconditionTask ?? Run(precondition));
    return work();
  }
  
  private Task? _runTask = null;
  
  private Task? _preconditionTask = null;
  private readonly SemaphoreSlim _sem = new(1, 1);
}
