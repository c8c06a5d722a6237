/*
 * Runs a delegate, returning default instead of propagating any exception.
 */
using System;

namespace Obbevo.Common;

public static class Try
{
    public static T? Catch<T>(Func<T?> func)
    {
        try { return func(); }
        catch { return default; }
    }
}
