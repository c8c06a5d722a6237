/*
 * Starts the desktop application in one of two ways. With command-line URLs, it forwards them to
 * the URL launcher and sets up no window lifetime; otherwise it sets up the Avalonia desktop
 * lifetime. Init must run before Start: Init replaces the design-time composition root built in
 * the constructor and captures the lifetime that Start runs. After startup, URI activation events
 * are routed back through the same LaunchUrls path.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Fonts.Inter;
using Avalonia.Logging;
using Obbevo.Application;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain.Extensions;
using Obbevo.Infrastructure;

namespace Obbevo.Ui.Infrastructure;

public class ObbevoApp
{
    private ICompositionRootBuilder           _builder;
    private ClassicDesktopStyleApplicationLifetime? _lifetime;
    private ICompositionRoot?                 _root;

    public ObbevoApp(ICompositionRootBuilder builder)
    {
        _builder = builder;
        // A design-time root is built so that _root has a value before Init, which replaces it
        // with the real one.
        _root    = new DesignUiCompositionRoot().Build();
    }

    public ObbevoApp Init(string[] urls)
    {
        _root = _builder.Build();

        if (urls.Length > 0)
        {
            LaunchUrls(urls);
        }
        else
        {
            // The lifetime is captured in the setup callback; it stays null if the lifetime is not
            // ClassicDesktopStyleApplicationLifetime, and Start then only begins update watching.
            GetBuilder().SetupWithClassicDesktopLifetime(urls, lifetime => _lifetime = lifetime as ClassicDesktopStyleApplicationLifetime);
        }

        return this;
    }

    public void Start()
    {
        // Update watching is started before the lifetime's Start, because Start runs the main loop
        // and does not return until the app exits.
        _root!.Get<VelopackAutoUpdater>().WatchForUpdates();
        _lifetime?.Start();
    }

    public AppBuilder GetBuilder()
        => AppBuilder
          .Configure(() => new App(_root!, HandleStarted))
          .UsePlatformDetect()
          .WithInterFont()
          .LogToTrace();

    private void HandleStarted()
    {
        SelfLog.Debug("HandleStarted()");
        // A URI activation handler is attached only where the platform offers
        // IActivatableLifetime.
        if (Avalonia.Application.Current?.TryGetFeature(typeof(IActivatableLifetime)) is not IActivatableLifetime lifetime)
        {
            return;
        }

        lifetime.Activated += HandleActivated;
    }

    private void HandleActivated(object? sender, ActivatedEventArgs e)
    {
        // Only OpenUri activations that carry a protocol URI are forwarded, as a one-element
        // array.
        if (e.Kind != ActivationKind.OpenUri)
        {
            return;
        }

        if (e is not ProtocolActivatedEventArgs args)
        {
            return;
        }

        SelfLog.Debug($"Activated with URL: {args.Uri}");
        LaunchUrls([$"{args.Uri}"]);
    }

    private void LaunchUrls(string[] urls)
        => Task.Run(async () => await LaunchUrlsAsync(urls)).AwaitSync();

    private async Task LaunchUrlsAsync(string[] urls)
    {
        await _root!.Get<ILaunchesUrls>().LaunchAsync(urls);
    }
}
