// Stand-in of Apple's UserNotifications framework (only what src/Obbevo.Mac calls), for building
// and running the Mac start off a Mac. Not the real framework: a notification the delegate lets
// show as a banner is written to the console, and authorization is granted when asked for.
using Foundation;

namespace UserNotifications;

public enum UNAuthorizationStatus
{
    NotDetermined,
    Denied,
    Authorized,
}

[Flags]
public enum UNAuthorizationOptions
{
    Sound = 2,
    Alert = 4,
}

[Flags]
public enum UNNotificationPresentationOptions
{
    Sound = 2,
    Banner = 16,
}

public class UNNotificationSettings : NSObject
{
    public UNAuthorizationStatus AuthorizationStatus { get; init; }
}

public class UNNotificationSound : NSObject
{
    public static UNNotificationSound Default { get; } = new();
}

public class UNMutableNotificationContent : NSObject
{
    public string Title { get; set; } = "";
    public string Subtitle { get; set; } = "";
    public string Body { get; set; } = "";
    public UNNotificationSound? Sound { get; set; }
}

public class UNNotificationTrigger : NSObject
{
}

public class UNNotificationRequest : NSObject
{
    public string Identifier { get; private init; } = "";
    public UNMutableNotificationContent Content { get; private init; } = new();

    /// <summary>
    /// The trigger is dropped in this stub. The real request keeps it, and a non-null trigger
    /// decides when the notification is delivered.
    /// </summary>
    public static UNNotificationRequest FromIdentifier(string identifier, UNMutableNotificationContent content, UNNotificationTrigger? trigger) =>
        new() { Identifier = identifier, Content = content };
}

public class UNNotification : NSObject
{
    public UNNotification(UNNotificationRequest request) => Request = request;

    public UNNotificationRequest Request { get; }
}

public abstract class UNUserNotificationCenterDelegate : NSObject
{
    public virtual void WillPresentNotification(UNUserNotificationCenter center, UNNotification notification,
        Action<UNNotificationPresentationOptions> completionHandler)
    {
    }
}

public class UNUserNotificationCenter : NSObject
{
    private UNAuthorizationStatus _status = UNAuthorizationStatus.NotDetermined;

    public static UNUserNotificationCenter Current { get; } = new();

    public UNUserNotificationCenterDelegate? Delegate { get; set; }

    public Task<UNNotificationSettings> GetNotificationSettingsAsync() =>
        Task.FromResult(new UNNotificationSettings { AuthorizationStatus = _status });

    /// <summary>
    /// The options are ignored here. The real center asks the user and grants only what the user
    /// allows.
    /// </summary>
    public Task<(bool, NSError?)> RequestAuthorizationAsync(UNAuthorizationOptions options)
    {
        _status = UNAuthorizationStatus.Authorized;
        return Task.FromResult<(bool, NSError?)>((true, null));
    }

    /// <summary>
    /// Asks the delegate how to present the notification; a banner is written to the console.
    /// </summary>
    public void AddNotificationRequest(UNNotificationRequest request, Action<NSError?> completionHandler)
    {
        if (_status is not UNAuthorizationStatus.Authorized)
        {
            completionHandler(new NSError("Notifications are not authorized"));
            return;
        }

        Delegate?.WillPresentNotification(this, new UNNotification(request), options =>
        {
            if (options.HasFlag(UNNotificationPresentationOptions.Banner))
                Console.WriteLine($"[notification] {request.Content.Title} {request.Content.Subtitle} {request.Content.Body}".Trim());
        });
        completionHandler(null);
    }
}
