using System.Diagnostics;

namespace Obbevo.Infrastructure.System;

/// <summary>
/// Starts a program directly, without a shell. Arguments are joined into one command line, where
/// double quotes group words, so an argument such as --profile-directory="Profile 1" stays whole.
/// </summary>
public static class Proc
{
    public static bool FireAndForget(string command, string[] args)
    {
        try
        {
            using var process = Process.Start(new ProcessStartInfo(command, string.Join(" ", args)));
            return process is not null;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Runs the program to its end: true when it exits with 0, with the lines it printed.
    /// </summary>
    public static async Task<(bool, List<string>)> RunAsync(string command, params string[] args)
    {
        var info = new ProcessStartInfo(command) { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var arg in args)
            info.ArgumentList.Add(arg);

        try
        {
            using var process = Process.Start(info)!;
            // Both pipes are read together: a program that fills one while the other is read would stall.
            var stdout = process.StandardOutput.ReadToEndAsync();
            await Task.WhenAll(stdout, process.StandardError.ReadToEndAsync(), process.WaitForExitAsync());
            var lines = stdout.Result.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
            return (process.ExitCode == 0, lines);
        }
        catch (Exception)
        {
            return (false, []);
        }
    }

    /// <summary>
    /// Hands a document or URI to the system's shell, which opens it with its registered program.
    /// </summary>
    public static Task<bool> RunShellAsync(string target) =>
        Task.Run(() =>
        {
            try
            {
                using var process = Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        });
}
