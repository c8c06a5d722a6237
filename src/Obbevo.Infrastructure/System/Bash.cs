namespace Obbevo.Infrastructure.System;

/// <summary>
/// Runs a command line through bash, so ~, globs, pipes, redirection and quoting in the
/// arguments work as they do in a terminal. The arguments are joined as they are.
/// </summary>
public static class Bash
{
    public static Task<(bool, List<string>)> RunAsync(string command, params string[] args) =>
        Proc.RunAsync("bash", "-c", string.Join(" ", [command, .. args]));
}
