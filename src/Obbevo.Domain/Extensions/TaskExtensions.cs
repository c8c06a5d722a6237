using System.Runtime.CompilerServices;

namespace Obbevo.Domain.Extensions;

public static class TaskExtensions
{
  public static Task<T> AsTask<T>(this T value) => Task.FromResult(value);

  /// <summary>
  /// Blocks until the task ends and rethrows its first exception unwrapped.
  /// </summary>
  public static T Await<T>(this Task<T> task) => task.GetAwaiter().GetResult();

  public static void Await(this Task task) => task.GetAwaiter().GetResult();

  public static void AwaitSync(this Task task) => task.Await();

  public static ConfiguredTaskAwaitable AnyContext(this Task task) => task.ConfigureAwait(false);

  public static ConfiguredTaskAwaitable<T> AnyContext<T>(this Task<T> task) => task.ConfigureAwait(false);

  public static async Task<IEnumerable<TResult>> SelectAsync<T, TResult>(this IEnumerable<T> items, Func<T, Task<TResult>> selector) =>
    await Task.WhenAll(items.Select(selector));

  public static async Task<TResult> ChainAsync<T, TResult>(this Task<T> task, Func<T, Task<TResult>> next) =>
    await next(await task);

  /// <summary>
  /// True when the task ends within the timeout, false when the time runs out first.
  /// </summary>
  public static async Task<bool> ExpiresIn(this Task task, TimeSpan timeout) =>
    await Task.WhenAny(task, Task.Delay(timeout)) == task;
}
