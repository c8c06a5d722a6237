// Stand-in of Apple's AppKit framework (only what src/Obbevo.Mac calls), for building and running
// the Mac start off a Mac. Not the real framework: the run loop runs queued work on the thread
// that calls Run, and the workspace remembers default applications for this process only.
using System.Collections.Concurrent;
using CoreGraphics;
using Foundation;
using UniformTypeIdentifiers;

namespace AppKit;

public abstract class NSApplicationDelegate : NSObject
{
    public virtual void DidFinishLaunching(NSNotification notification)
    {
    }

    public virtual void OpenUrls(NSApplication application, NSUrl[] urls)
    {
    }
}

public class NSApplication : NSObject
{
    private readonly BlockingCollection<Action> _mainThreadWork = new();
    private volatile bool _stopped;

    public static NSApplication SharedApplication { get; } = new();

    public NSApplicationDelegate? Delegate { get; set; }

    public static void Init()
    {
    }

    /// <summary>
    /// Tells the delegate that launching finished, then runs the work handed to the main thread
    /// until Stop is called.
    /// </summary>
    public void Run()
    {
        _stopped = false;
        Delegate?.DidFinishLaunching(new NSNotification());
        while (!_stopped)
            _mainThreadWork.Take()();
    }

    /// <summary>
    /// Ends Run once the current piece of work is done.
    /// </summary>
    public void Stop(NSObject? sender) => _stopped = true;

    public void InvokeOnMainThread(Action action) => _mainThreadWork.Add(action);

    /// <summary>
    /// An event wakes the run loop, so that it sees a Stop.
    /// </summary>
    public void PostEvent(NSEvent theEvent, bool atStart) => _mainThreadWork.Add(() => { });
}

public enum NSEventType
{
    ApplicationDefined = 15,
}

public class NSEvent : NSObject
{
    public NSEventType Type { get; private init; }

    public static NSEvent OtherEvent(NSEventType type, CGPoint location, int modifierFlags, double timestamp,
        IntPtr windowNumber, object? context, short subtype, IntPtr data1, IntPtr data2) =>
        new() { Type = type };
}

[Flags]
public enum NSApplicationActivationOptions
{
    ActivateAllWindows = 1,
}

public class NSRunningApplication : NSObject
{
    public string? BundleIdentifier { get; init; }

    public bool Activate(NSApplicationActivationOptions options) => true;
}

public class NSWorkspace : NSObject
{
    private readonly Dictionary<string, NSUrl> _defaultApplications = [];

    public static NSWorkspace SharedWorkspace { get; } = new();

    /// <summary>
    /// Only this program runs as far as the stand-in knows.
    /// </summary>
    public NSRunningApplication[] RunningApplications =>
        [new NSRunningApplication { BundleIdentifier = NSBundle.MainBundle.BundleIdentifier }];

    public void SetDefaultApplicationToOpenUrls(NSUrl? applicationUrl, string urlScheme, Action<NSError> completionHandler) =>
        SetDefault(applicationUrl, urlScheme, completionHandler);

    public void SetDefaultApplicationToOpenContentType(NSUrl? applicationUrl, UTType contentType, Action<NSError> completionHandler) =>
        SetDefault(applicationUrl, contentType.Identifier, completionHandler);

    /// <summary>
    /// The application that opens the URL: the default for its scheme, or null.
    /// </summary>
    public NSUrl? UrlForApplication(NSUrl url)
    {
        lock (_defaultApplications)
            return _defaultApplications.GetValueOrDefault(url.Scheme);
    }

    internal void SetDefault(NSUrl? applicationUrl, string schemeOrType, Action<NSError>? completionHandler)
    {
        if (applicationUrl is null)
        {
            completionHandler?.Invoke(new NSError("No application given"));
            return;
        }

        lock (_defaultApplications)
            _defaultApplications[schemeOrType] = applicationUrl;
    }
}
