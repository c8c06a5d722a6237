/*
 * Polls a release feed in the background every 30 minutes, downloads any newer release and asks
 * the user to relaunch. No polling happens while a debugger is attached. Errors from a check are
 * logged and the loop keeps going; only cancellation of the token ends it.
 */
using System.Diagnostics;
using Obbevo.Application;
using Obbevo.Application.Contracts.Roles;
using Microsoft.Extensions.Logging;
using Velopack;

namespace Obbevo.Ui.Infrastructure;

public class VelopackAutoUpdater
{
    private INotifies notifier;
    private ILogger<VelopackAutoUpdater> log;

    private readonly UpdateManager _manager;

    public VelopackAutoUpdater(INotifies notifier, ILogger<VelopackAutoUpdater> log)
    {
        this.notifier = notifier;
        this.log      = log;
        // The feed path includes the runtime identifier, so each platform build checks its own
        // releases.
        _manager      = new UpdateManager($"https://updates.example/releases/{Env.RuntimeIdentifier}",
                                          null,
                                          null);
    }

    public void WatchForUpdates(CancellationToken ct = default)
    {
        if (Debugger.IsAttached)
        {
            log.LogDebug("Skipping auto update check because debugger is attached.");
            return;
        }

        // The task is not awaited; cancelling ct stops the loop at the next pass or during the
        // delay, where Task.Delay throws and ends the task.
        Task.Run(async () =>
                 {
                     while (!ct.IsCancellationRequested)
                     {
                         await CheckForUpdates();
                         await Task.Delay(TimeSpan.FromMinutes(30), ct);
                     }
                 }, ct);
    }

    private async Task CheckForUpdates()
    {
        log.LogInformation("Checking for updates...");
        try
        {
            // A null result means there is no newer release, and HandleUpdateChanged then does
            // nothing.
            var update = await _manager.CheckForUpdatesAsync();
            await HandleUpdateChanged(update);
        }
        catch (Exception e)
        {
            log.LogError("Problem checking or applying updates: {exception}", e);
        }
    }

    private async Task HandleUpdateChanged(UpdateInfo? update, CancellationToken ct = default)
    {
        // Errors from downloading or notifying are logged here, so the catch in CheckForUpdates
        // mostly sees failures of the check itself.
        await Effect.Try(async () =>
                         {
                             if (update is null)
                             {
                                 return;
                             }

                             log.LogInformation("Found updates, applying...");
                             await _manager.DownloadUpdatesAsync(update, null, ct);
                             // The message shows the downloaded release's version; no restart is
                             // triggered here.
                             await NotifyUser($"Please relaunch to update to version {update.TargetFullRelease.Version}.");
                         },
                         e =>
                         {
                             log.LogError("Problem checking or applying updates: {exception}", e);
                         });
    }

    private Task NotifyUser(string message)
        => notifier.NotifyAsync(message, "");
}
