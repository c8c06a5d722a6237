/*
 * Shows local macOS notifications. Init installs the foreground presentation delegate, then checks
 * authorization in the background. If permission is already granted it posts a running notice;
 * otherwise it requests alert and sound permission and posts a confirmation when approved.
 * NotifyAsync and Init both go through ScheduleNotification, which submits an immediate request.
 */
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;
using UserNotifications;

namespace Obbevo.Mac;

internal class NotifyService : INotifies
{
    /// <summary>
    /// Called once per container on activation, since the module registers this as a single
    /// instance.
    /// </summary>
    public void Init()
    {
        UNUserNotificationCenter.Current.Delegate = new UncDelegate();

        // RequestAuthorization and SendNotification

        Task.Run(async () =>
        {
            var result = await UNUserNotificationCenter.Current.GetNotificationSettingsAsync();
            Console.WriteLine($"Status: {result.AuthorizationStatus}");

            if (result.AuthorizationStatus == UNAuthorizationStatus.Authorized)
            {
                ScheduleNotification("Obbevo", "", "Obbevo is running");
                return;
            }

            Console.WriteLine("RequestAuthorizationAsync");
            var (approved, err) = await UNUserNotificationCenter.Current.RequestAuthorizationAsync(
                UNAuthorizationOptions.Alert | UNAuthorizationOptions.Sound);
            Console.WriteLine($"  Approved?: {approved}");
            if (!err.IsNull())
            {
                Console.WriteLine("  Err: " + err.LocalizedDescription);
            }

            if (approved)
            {
                ScheduleNotification("Obbevo", "", "Obbevo can now show notifications");
            }
        });
    }

    public Task NotifyAsync(string title, string body)
    {
        ScheduleNotification(title, "", body);
        // Returns without waiting for the request to be accepted, and errors only reach the
        // console.
        return Tasks.None;
    }

    public static void ScheduleNotification(string title, string subtitle, string body)
    {
        Console.WriteLine("NotifyAsync");

        var content = new UNMutableNotificationContent
        {
            Title = title,
            Subtitle = subtitle,
            Body = body,
            Sound = UNNotificationSound.Default
        };

        // A null trigger delivers right away, and the fixed identifier means a newer request
        // replaces an earlier one with the same identifier rather than adding to it.
        var request = UNNotificationRequest.FromIdentifier("notificationId", content, null);

        UNUserNotificationCenter.Current.AddNotificationRequest(request, err =>
        {
            if (!err.IsNull())
            {
                Console.WriteLine("  Err: " + err.LocalizedDescription);
            }
        });
    }
}

internal static class NsErrorExtensions
{
    public static bool IsNull(this Foundation.NSError? error)
    {
        return error == null;
    }
}
