/*
 * Acts as the Avalonia application object: Initialize loads the markup and shared styles, then
 * OnFrameworkInitializationCompleted resolves services from the composition root given at
 * construction, attaches the main view model to a window or view depending on the lifetime, starts
 * syncing and publishes the start event. Both steps rely on the same _compositionRoot and the
 * optional _didStart callback.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Obbevo.Application.Services;
using Obbevo.Domain.Extensions;
namespace Obbevo.Ui;

/// <summary>
/// UI module-specific Avalonia.Application class.
/// This class provides UI-specific initialization logic and
/// uses its own composition root instance for dependency resolution.
/// </summary>
public partial class App : Avalonia.Application
{
    private readonly Infrastructure.ICompositionRoot _compositionRoot;
    private readonly Action? _didStart;

    /// <summary>
    /// didStart is optional; when it is null, startup simply skips the callback.
    /// </summary>
    public App(Infrastructure.ICompositionRoot root, Action? didStart = null)
    {
        _compositionRoot = root;
        _didStart = didStart;
    }

    /// <summary>
    /// Without arguments the app falls back to a DesignUiCompositionRoot, so it can still be
    /// created when no root is passed in.
    /// </summary>
    public App() : this(new DesignUiCompositionRoot())
    {
    }

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);

        Ui.Styles.StyleLoader.LoadStyles();

        System.AppDomain.CurrentDomain.UnhandledException += HandleException;
    }

    private void HandleException(object sender, UnhandledExceptionEventArgs e)
    {
    }

    public override void OnFrameworkInitializationCompleted()
    {
        base.OnFrameworkInitializationCompleted();

        Application.Services.Threads.Main.Set();
        
        // Resolved once before the lifetime check, so the shutdown handler and the final Started
        // publish share the same event service.
        var events      = _compositionRoot.Get<Application.Services.IEventService>();

        if (ApplicationLifetime.IsDesktop(out var desktop))
        {
            var mainViewModel = _compositionRoot.Get<ViewModels.IMainViewModel>();
            desktop.MainWindow = new Views.MainWindow { DataContext = mainViewModel };
            desktop.ShutdownRequested += (_, _) =>
            {
                Task
                    .Run(() => events.PublishAsync(new Domain.Events.AppEvent.Stopped()))
                    .Await();
            };
        }
        else if (ApplicationLifetime.IsMobile(out var mobile))
        {
            var mainViewModel = _compositionRoot.Get<ViewModels.IMainViewModel>();
            mobile.MainView = new Views.MainView { DataContext = mainViewModel };
        }

        _compositionRoot.Get<Application.Contracts.Roles.ISyncsSystem>().Run();

        _didStart?.Invoke();
        events.PublishAsync(new Domain.Events.AppEvent.Started()).Await();
    }
}
