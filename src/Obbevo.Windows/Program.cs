using Avalonia;
using Obbevo.Application;
using Obbevo.Ui;
using Obbevo.Ui.Infrastructure;
using Velopack;

namespace Obbevo.Windows;

public sealed class Program
{
    // With URLs (as Windows starts the registered browser: Obbevo.Windows.exe %1) they are opened
    // and the process ends; without, the window opens.
    [STAThread]
    public static void Main(string[] args)
    {
        SelfLog.Debug("Main(" + string.Join(", ", args) + ")");

        VelopackApp.Build()
            .Run();

        new ObbevoApp(new WindowsCompositionRoot())
            .Init(args).Start();
    }

    // Avalonia configuration, don't remove; also used by visual designer.
    public static AppBuilder BuildAvaloniaApp()
    {
        return new ObbevoApp(new DesignUiCompositionRoot())
            .GetBuilder();
    }
}
