/*
 * Gathers process and platform facts in one place: well-known folder paths, the runtime
 * identifier, the executable path and whether debug behaviour is on.
 */
namespace Obbevo.Application;

using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

public static class Env
{
    /// <summary>
    /// Read once when the type is initialised, so later changes to OBBEVO_DEBUG within this process
    /// are not seen.
    /// </summary>
    private static readonly string? _debugEnvVar =
        Environment.GetEnvironmentVariable("OBBEVO_DEBUG");

    /// <summary>
    /// Any value that bool.TryParse reads as true enables debug; a missing or unparsable value
    /// counts as false.
    /// </summary>
    private static bool IsEnvDebug => bool.TryParse(_debugEnvVar, out var value) && value;

    public const string AppName = "Obbevo";
    public static bool IsDebug => Debugger.IsAttached || IsEnvDebug;
    public static string RuntimeIdentifier => RuntimeInformation.RuntimeIdentifier;
    public static string AppData => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    public static string CommonAppData => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
    public static string LocalAppData => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    public static string UserHome => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
    public static string AppDir => Path.Combine(LocalAppData, AppName);
    public static string BaseDirectory => AppContext.BaseDirectory;
    public static bool IsMac => RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
    public static string ExePath => Environment.ProcessPath ?? string.Empty;
}
