/*
 * Sets up the app in two stages that Avalonia calls in order: Initialize loads the XAML and extra
 * styles and hooks unhandled exceptions, and OnFrameworkInitializationCompleted builds the screen.
 * The second stage resolves everything from the injected composition root, chooses a desktop
 * window or a mobile view for the main view model, starts the sync role and publishes Started,
 * while desktop shutdown publishes Stopped.
 */
using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.Styling;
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

    public App(Infrastructure.ICompositionRoot root, Action? didStart = null)
    {
        _compositionRoot = root;
        _didStart = didStart;
    }

    public App() : this(new DesignUiCompositionRoot())
    {
    }

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);

        Styles.StyleLoader.LoadStyles();

        System.AppDomain.CurrentDomain.UnhandledException += HandleException;
    }

    private void HandleException(object sender, UnhandledExceptionEventArgs e)
    {
    }

    public override void OnFrameworkInitializationCompleted()
    {
        base.OnFrameworkInitializationCompleted();

        // Runs after the base call and before any service is resolved from the root.
        Application.Services.Threads.Main.Set();
        
        var events      = _compositionRoot.Get<Application.Services.IEventService>();

        if (ApplicationLifetime.IsDesktop(out var desktop))
        {
            var mainViewModel = _compositionRoot.Get<ViewModels.IMainViewModel>();
            desktop.MainWindow = new Views.MainWindow { DataContext = mainViewModel };
            desktop.ShutdownRequested += (_, _) =>
            {
                // The Stopped publish is started on the thread pool through Task.Run, and its task
                // is then handed to Await, keeping the publish off the shutdown handler's own
                // context.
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

        // Runs whether or not a desktop or mobile lifetime was found, and only after any main view
        // has been assigned.
        _compositionRoot.Get<Application.Contracts.Roles.ISyncsSystem>().Run();

        // The caller's callback fires before Started is published, so it runs ahead of any Started
        // subscribers.
        _didStart?.Invoke();
        events.PublishAsync(new Domain.Events.AppEvent.Started()).Await();
    }
}
