using Autofac;
using Obbevo.Infrastructure;
using Obbevo.Infrastructure.Data;
using Obbevo.Linux;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obbevo.Tests;

/// <summary>
/// Registers one instance for T, over what the container had for it.
/// </summary>
public class Override<T>(T instance) : Module where T : class
{
    protected override void Load(ContainerBuilder builder) => builder.RegisterInstance(instance).As<T>();
}

/// <summary>
/// Notifications, kept instead of shown.
/// </summary>
public class RecordingNotifier : Application.Contracts.Roles.INotifies
{
    public List<string> Titles { get; } = [];

    public Task NotifyAsync(string title, string message)
    {
        lock (Titles)
            Titles.Add(title);
        return Task.CompletedTask;
    }
}

/// <summary>
/// A temporary HOME (so Env.AppDir, app.db and repo.json are the test's own), a bin folder first
/// on PATH for fake programs, and the Linux container as Program builds it.
/// </summary>
public sealed class TestHome : IDisposable
{
    private static readonly object _mainLock = new();
    private static bool _mainSet;
    private readonly string? _home = Environment.GetEnvironmentVariable("HOME");
    private readonly string? _path = Environment.GetEnvironmentVariable("PATH");

    public TestHome()
    {
        Dir = Directory.CreateTempSubdirectory("obbevo-").FullName;
        Directory.CreateDirectory(Path.Combine(Dir, ".local", "share"));
        Bin = Directory.CreateDirectory(Path.Combine(Dir, "bin")).FullName;
        Environment.SetEnvironmentVariable("HOME", Dir);
        Environment.SetEnvironmentVariable("PATH", $"{Bin}:{_path}");
        AppDbContext.IsReady = false;
        SetMainThread();
    }

    public string Dir { get; }
    public string Bin { get; }

    /// <summary>
    /// Builds a fresh container, as a new start of the program would; extra modules override its registrations.
    /// </summary>
    public ICompositionRoot Build(params Module[] overrides)
    {
        var root = new LinuxCompositionRoot();
        foreach (var module in overrides)
            root.Register(module);
        return root.Build();
    }

    /// <summary>
    /// Writes an executable script into the bin folder.
    /// </summary>
    public string AddProgram(string name, string script, string? dir = null)
    {
        var path = Path.Combine(dir ?? Bin, name);
        File.WriteAllText(path, "#!/bin/bash\n" + script + "\n");
        File.SetUnixFileMode(path, (UnixFileMode)0b111_101_101);
        return path;
    }

    /// <summary>
    /// A program that records each start's arguments, one a line, in a file of its own under calls/NAME.
    /// </summary>
    public string AddRecorder(string name, string? dir = null) =>
        AddProgram(name, $"mkdir -p '{Dir}/calls/{name}'; printf '%s\\n' \"$@\" > \"{Dir}/calls/{name}/$(date +%s%N)\"", dir);

    public List<string[]> Calls(string name)
    {
        var dir = Path.Combine(Dir, "calls", name);
        return !Directory.Exists(dir) ? [] :
            Directory.GetFiles(dir).Order().Select(f => File.ReadAllLines(f)).ToList();
    }

    /// <summary>
    /// Leaves on PATH only the bin folder and links to the named system programs, so that no
    /// browser of this machine is found.
    /// </summary>
    public void RestrictPath(params string[] programs)
    {
        var tools = Directory.CreateDirectory(Path.Combine(Dir, "tools")).FullName;
        foreach (var program in programs)
        {
            var target = _path!.Split(':').Select(d => Path.Combine(d, program)).First(File.Exists);
            File.CreateSymbolicLink(Path.Combine(tools, program), target);
        }
        Environment.SetEnvironmentVariable("PATH", $"{Bin}:{tools}");
    }

    public static async Task Until(Func<bool> condition, int milliseconds = 10000)
    {
        for (var waited = 0; !condition() && waited < milliseconds; waited += 50)
            await Task.Delay(50);
    }

    private static void SetMainThread()
    {
        lock (_mainLock)
        {
            if (_mainSet)
                return;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            Application.Services.Threads.Main.Set();
            SynchronizationContext.SetSynchronizationContext(previous);
            _mainSet = true;
        }
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("HOME", _home);
        Environment.SetEnvironmentVariable("PATH", _path);
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
