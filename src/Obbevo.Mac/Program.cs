using AppKit;
using Avalonia;
using Obbevo.Application;
using Obbevo.Domain;
using Obbevo.Infrastructure.System;
using Obbevo.Ui;
using Obbevo.Ui.Infrastructure;
using Velopack;

namespace Obbevo.Mac;

public sealed class Program
{
    // Initialization code. Don't use any Avalonia, third-party APIs or any
    // SynchronizationContext-reliant code before AppMain is called: things aren't initialized
    // yet and stuff might break.
    public static async Task Main(string[] args)
    {
        SelfLog.Debug("Main(" + string.Join(", ", args) + ")");

        // Velopack setup (often useful to do this as early as possible)
        VelopackApp.Build()
            .Run();

        var macFlags = MacFlags.FromArgs(args);
        var urls = MacFlags.GetUrls(args);

        // ui
        if (macFlags.RunUi)
        {
            RunUi(urls);
            return;
        }

        // launcher
        if (DidOpenUrls(urls))
        {
            return;
        }

        RelaunchWithUi();

        await Tasks.None;
    }

    private static void RunUi(string[] args)
    {
        new ObbevoApp(new MacCompositionRoot())
            .Init(args).Start();
    }

    private static bool DidOpenUrls(string[] args)
    {
        NSApplication.Init();

        var appDelegate = new AppDelegate(args);

        NSApplication.SharedApplication.Delegate = appDelegate;

        return appDelegate.WaitForOpenUrls(TimeSpan.FromMilliseconds(250));
    }

    private static void RelaunchWithUi()
    {
        var bundlePath = Foundation.NSBundle.MainBundle.BundlePath;
        Proc.FireAndForget("open", ["-na", bundlePath, "--args", MacFlags.UiArg]);
    }

    // Avalonia configuration, don't remove; also used by visual designer.

    public static AppBuilder BuildAvaloniaApp()
    {
        return new ObbevoApp(new DesignUiCompositionRoot())
            .GetBuilder();
    }
}
