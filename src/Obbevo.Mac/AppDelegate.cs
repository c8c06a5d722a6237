/*
 * Bridges macOS launch and URL-open callbacks into app start-up. Command-line arguments and URLs
 * handed over by the system both end in the private OpenUrls, which builds a fresh composition
 * root and ObbevoApp and then releases a semaphore. WaitForOpenUrls runs the AppKit main loop
 * until that release or a timeout, then stops the loop and reports whether URLs were opened.
 */
using AppKit;
using Foundation;
using Obbevo.Application;
using Obbevo.Ui.Infrastructure;

namespace Obbevo.Mac;

public class AppDelegate : NSApplicationDelegate
{
    private readonly string[] _args;
    /// <summary>
    /// Starts at zero with a maximum of one, and each OpenUrls call releases it once.
    /// </summary>
    private readonly SemaphoreSlim _urlsOpened;

    public AppDelegate(string[] args)
    {
        _args = args;
        _urlsOpened = new SemaphoreSlim(0, 1);
    }

    public override void DidFinishLaunching(NSNotification notification)
    {
        SelfLog.Debug("DidFinishLaunching(" + string.Join(", ", _args) + ")");

        // With no arguments there is nothing to open here, because URLs from the system arrive
        // through the OpenUrls override instead.
        if (_args.Length == 0)
        {
            return;
        }

        OpenUrls(_args);
    }

    public override void OpenUrls(NSApplication application, NSUrl[] urls)
    {
        var strings = urls.Select(url => url.ToString()).ToArray();
        OpenUrls(strings);
    }

    private void OpenUrls(string[] urls)
    {
        SelfLog.Debug("OpenUrls: " + string.Join(", ", urls));

        var uiCompositionRoot = new MacCompositionRoot();
        var obbevoApp = new ObbevoApp(uiCompositionRoot);
        obbevoApp.Init(urls);
        _urlsOpened.Release();
    }

    public bool WaitForOpenUrls(TimeSpan timeout)
    {
        SelfLog.Debug($"{nameof(WaitForOpenUrls)}({timeout})");

        var didOpenUrls = false;
        Task.Run(async () =>
        {
            didOpenUrls = await _urlsOpened.WaitAsync(timeout);

            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                // URLs opened on the main thread while the wait ran out count as opened too.
                didOpenUrls = didOpenUrls || _urlsOpened.Wait(0);
                // Stop only takes effect after the loop handles an event, so one is posted to make
                // Run return promptly.
                PostFakeEvent();
                NSApplication.SharedApplication.Stop(new NSObject());
            });
        });

        NSApplication.SharedApplication.Run();

        return didOpenUrls;
    }

    private static void PostFakeEvent()
    {
        var customEvent = NSEvent.OtherEvent(
            NSEventType.ApplicationDefined,
            CoreGraphics.CGPoint.Empty,
            0, 0, IntPtr.Zero, null, 0, IntPtr.Zero, IntPtr.Zero);

        NSApplication.SharedApplication.PostEvent(customEvent, true);
    }
}
