/*
 * Writes timestamped debug messages to the console and to a per-day file under the app's Logs
 * folder, but only when Env.IsDebug is true.
 */
namespace Obbevo.Application;

using Microsoft.Extensions.Logging;
using System;
using System.IO;

public static class SelfLog
{
    public static void Debug(object o)
    {
        if (!Env.IsDebug)
            return;
        var now = DateTime.UtcNow;
        var message = $"{now:O} {o}\n";

        Write(message, now);
    }

    private static void Write(string message, DateTime now)
    {
        Console.Write(message);
        Directory.CreateDirectory(Path.Combine(Env.AppDir, "Logs"));
        File.AppendAllText($"{Env.AppDir}/Logs/{now.Date:yyyy-MM-dd}-Debug.log", message);
    }
}
