/*
 * Each method runs its delegate at once on the caller's thread and returns a finished task. A
 * throwing delegate throws to the caller rather than faulting the task.
 */
namespace Obbevo.Domain;

/// <summary>
/// Wraps synchronous work in completed tasks.
/// </summary>
public static class Tasks
{
  public static Task None => Task.CompletedTask;

  public static Task ForVoid(Action method)
  {
    method();
    return None;
  }

  public static Task ForVoid<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2)
  {
    method(arg1, arg2);
    return None;
  }

  public static Task ForVoid<T, TResult>(Func<T, TResult> method, T arg)
  {
    method(arg);
    return None;
  }

  public static Task<TResult> ForArg<T, TResult>(Func<T, TResult> method, T arg) =>
    Task.FromResult(method(arg));
}
