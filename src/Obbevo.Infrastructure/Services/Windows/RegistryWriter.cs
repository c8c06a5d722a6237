/*
 * Registers and unregisters the running executable as a per-user browser in the Windows registry,
 * and reports each outcome through the notifier. Registration writes a Capabilities key with URL
 * associations, lists that key under RegisteredApplications, and creates a ProgID whose open
 * command launches the executable with the URL. It then opens the Windows default-apps settings
 * page. The status check compares the stored open command with the current executable path, so a
 * moved executable reads as Updated and gets re-registered. All writes go under the current-user
 * hive.
 */
using System.Runtime.Versioning;
using System.Threading.Tasks;
using Obbevo.Application;
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Infrastructure.System;
using Microsoft.Win32;

namespace Obbevo.Infrastructure.Services.Windows;

[SupportedOSPlatform("windows")]
public class RegistryWriter
{
    private readonly INotifies _notifier;
    private const string _appID = "Obbevo";
    private const string _appDescription = "Cross-platform URL launcher";
    /// <summary>
    /// This key is opened writable once, in the constructor. If it is null, registration skips
    /// listing the app and unregistration skips removing the listing.
    /// </summary>
    private readonly RegistryKey _registeredAppKey;
    private string AppIcon => Env.ExePath + ",0";
    /// <summary>
    /// Both the path and the %1 URL placeholder are quoted, so paths containing spaces stay single
    /// arguments.
    /// </summary>
    private string AppOpenUrlCommand => $@"""{Env.ExePath}"" ""%1""";
    private string AppKey => @"SOFTWARE\Obbevo";
    private string UrlKey => $@"SOFTWARE\Classes\{_appID}URL";
    private string CapabilityKey => @"SOFTWARE\Obbevo\Capabilities";
    private RegistryKey AppRegKey => Registry.CurrentUser.OpenSubKey(AppKey);

    private RegistryKey UrlRegKey =>
        Registry.CurrentUser
            .OpenSubKey(UrlKey);

    private string ExistingOpenUrlCommand => UrlRegKey
        ?.OpenSubKey(@"shell\open\command")
        ?.GetValue("") as string;

    private enum RegisterStatus
    {
        Registered,
        Unregistered,
        Updated
    }

    public RegistryWriter(INotifies notifier)
    {
        _notifier = notifier;
        _registeredAppKey =
            Registry.CurrentUser.OpenSubKey(@"SOFTWARE\RegisteredApplications", true);
    }

    /// <summary>
    /// The status is Unregistered when the app key is absent. It is Registered only when the stored
    /// open command equals the current one exactly. Any other case, including a missing ProgID key,
    /// is Updated.
    /// </summary>
    private RegisterStatus GetRegisterStatus() =>
        AppRegKey != null ?
            ExistingOpenUrlCommand == AppOpenUrlCommand ?
                RegisterStatus.Registered :
                RegisterStatus.Updated :
            RegisterStatus.Unregistered;

    public bool GetIsRegistered() => GetRegisterStatus() == RegisterStatus.Registered;

    public async Task<bool> RegisterOrUnregisterAsync()
    {
        // This method acts as a toggle: Unregistered leads to registering and Registered leads to
        // unregistering. Updated re-registers and leaves the app registered.
        switch (GetRegisterStatus())
        {
            case RegisterStatus.Unregistered:
                return await RegisterAsync();
            case RegisterStatus.Registered:
                return await UnregisterAsync();
            case RegisterStatus.Updated:
                // self-healing
                UnregisterCore();
                // The result of UnregisterCore is not checked. If re-registration then fails, the
                // method returns false without sending a notification.
                if (!await RegisterCoreAsync())
                    return false;
                await _notifier.NotifyAsync("Updated location.",
                    "Obbevo has been re-registered with a new path.");
                return true;
        }

        return true;
    }

    public async Task<bool> RegisterAsync()
    {
        if (!await RegisterCoreAsync())
        {
            await _notifier.NotifyAsync("Register Failed",
                "Obbevo there was a problem registering as a browser.");
            return false;
        }

        await _notifier.NotifyAsync("Registered",
            "Obbevo is now registered as a browser. Please set it as the default browser in Settings.");
        return true;
    }

    private async Task<bool> RegisterCoreAsync()
    {
        // The write steps run in order inside a single Effect.Try call. The settings page opens
        // only when that call reports success.
        var success = Effect.Try(() =>
        {
            var appReg = Registry.CurrentUser.CreateSubKey(AppKey);

            RegisterProtocols(appReg);

            // The listed value points at the capability path that RegisterProtocols fills in.
            _registeredAppKey?.SetValue(_appID, CapabilityKey);

            HandleUrls();
        });

        if (success)
        {
            success = await OpenSettingsAsync();
        }

        return success;
    }

    public async Task<bool> UnregisterAsync()
    {
        if (!UnregisterCore())
        {
            await _notifier.NotifyAsync("Unregister Failed",
                "Obbevo there was a problem unregistering as a browser.");
            return false;
        }

        await _notifier.NotifyAsync("Unregistered",
            "Obbevo is no longer registered as a browser.");
        return true;
    }

    /// <summary>
    /// The non-short-circuit &amp; runs all three deletions even when an earlier one fails, and the
    /// result is true only if every one succeeds. Passing false means a missing key or value does
    /// not throw.
    /// </summary>
    private bool UnregisterCore() =>
        (Effect.Try(
             () => { Registry.CurrentUser.DeleteSubKeyTree(AppKey, false); }) &
         Effect.Try(() => _registeredAppKey?.DeleteValue(_appID, false)) &
         Effect.Try(() => Registry.CurrentUser.DeleteSubKeyTree(UrlKey, false)));

    /// <summary>
    /// The registeredAppUser value matches the name written under RegisteredApplications.
    /// </summary>
    private static Task<bool> OpenSettingsAsync() =>
        Proc.RunShellAsync("ms-settings:defaultapps?registeredAppUser=Obbevo");

    private void RegisterProtocols(RegistryKey appReg)
    {
        // The parameter is reassigned to the Capabilities subkey, so the values below land at
        // CapabilityKey.
        appReg = appReg.CreateSubKey("Capabilities");
        appReg.SetValue("ApplicationName", _appID);
        appReg.SetValue("ApplicationIcon", AppIcon);
        appReg.SetValue("ApplicationDescription", _appDescription);

        var associationReg = appReg.CreateSubKey("URLAssociations");

        // do not change - HTTP value must refer to ProgID!
        associationReg.SetValue("http", "ObbevoURL");
        associationReg.SetValue("https", "ObbevoURL");
        associationReg.SetValue("ftp", "ObbevoURL");
    }

    private void HandleUrls()
    {
        // This creates the ProgID that the URLAssociations values name. Its open command is the
        // one GetRegisterStatus compares against the current executable.
        var urlReg = Registry.CurrentUser.CreateSubKey(UrlKey);
        urlReg.SetValue("", _appID);
        urlReg.SetValue("FriendlyTypeName", _appID);
        var urlOpenReg = urlReg.CreateSubKey(@"shell\open\command");
        urlOpenReg.SetValue("", AppOpenUrlCommand);
    }
}
