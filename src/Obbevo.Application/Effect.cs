/*
 * Runs a delegate and turns any thrown exception into a return value: false for work with no
 * result, or a caller-supplied default for work that yields one.
 */
namespace Obbevo.Application;

using Obbevo.Domain.Extensions;
using System;
using System.Threading.Tasks;

public static class Effect
{
    /// <summary>
    /// A null handleError means the exception is dropped, and only the false result reports it.
    /// </summary>
    public static bool Try(Action method, Action<Exception>? handleError = null)
    {
        try
        {
            method();
            return true;
        }
        catch (Exception ex)
        {
            handleError?.Invoke(ex);
            return false;
        }
    }

    public static T? Try<T>(Func<T> method, T? defaultValue)
    {
        try
        {
            return method();
        }
        catch
        {
            return defaultValue;
        }
    }

    public static async Task<bool> Try(Func<Task> method)
    {
        try
        {
            await method().AnyContext();
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static async Task<bool> Try(Func<Task> method, Action<Exception> handleError)
    {
        try
        {
            await method().AnyContext();
            return true;
        }
        catch (Exception ex)
        {
            handleError(ex);
            return false;
        }
    }

    /// <summary>
    /// Exceptions raised while awaiting the returned task are caught as well, so a faulted task
    /// yields defaultValue just as a synchronous throw does.
    /// </summary>
    public static async Task<T?> Try<T>(Func<Task<T>> method, T? defaultValue)
    {
        try
        {
            return await method().AnyContext();
        }
        catch
        {
            return defaultValue;
        }
    }
}
