using Avalonia;
using Obbevo.Application;
using Obbevo.Ui;
using Obbevo.Ui.Infrastructure;
using Velopack;

namespace Obbevo.Linux;

public sealed class Program
{
    // With URLs (as the system starts the default browser) they are opened and the process ends;
    // without, the window opens.
    public static void Main(string[] args)
    {
        SelfLog.Debug("Main(" + string.Join(", ", args) + ")");

        VelopackApp.Build()
            .Run();

        new ObbevoApp(new LinuxCompositionRoot())
            .Init(args).Start();
    }

    // Avalonia configuration, don't remove; also used by visual designer.
    public static AppBuilder BuildAvaloniaApp()
    {
        return new ObbevoApp(new DesignUiCompositionRoot())
            .GetBuilder();
    }
}
