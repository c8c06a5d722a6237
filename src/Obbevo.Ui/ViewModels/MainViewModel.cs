/*
 * Ties the settings, licence, browser and rule view models together and drives the launch preview.
 * Whenever the typed URL changes, a background task asks the launcher for the matching rule and
 * shows its browser. Init subscribes to rule add, update and remove events so the preview is
 * recomputed for the current URL; without calling it, rule edits do not refresh the preview. The
 * launch and refresh buttons hand off to the launcher and the system sync service.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Application.Services;
using static Obbevo.Application.Services.Threads;
using Obbevo.Domain;
using Obbevo.Domain.Events;

namespace Obbevo.Ui.ViewModels;

public class DesignMainViewModel : MainViewModel, IEmptyPattern
{
    public DesignMainViewModel()
        : base(
            new EmptyEventService(),
            new DesignSettingsViewModel(),
            new DesignLicenseViewModel(),
            new DesignBrowserPrefViewModel(),
            new DesignRuleViewModel(),
            new EmptySystemSyncService(),
            new EmptyLaunchService()
        )
    {
        // Sets a named browser so the preview area has something to display.
        BrowserToLaunch = new Browser("A Browser", BrowserType.Unknown, "");
    }
}

public partial class MainViewModel : ViewModelBase, IMainViewModel
{
    private IEventService _events;
    private ISyncsSystem _system;
    private ILaunchesUrls _launcher;

    [ObservableProperty]
    private string _launchUrl = string.Empty;

    [ObservableProperty]
    private Browser _browserToLaunch = Browser.Unknown;

    public MainViewModel(
        IEventService events,
        ISettingsViewModel settingsViewModel,
        ILicenseViewModel licenseViewModel,
        IBrowserPrefViewModel browserPrefViewModel,
        IRuleViewModel ruleViewModel,
        ISyncsSystem system,
        ILaunchesUrls launcher
    )
    {
        _events = events;
        SettingsViewModel = settingsViewModel;
        LicenseViewModel = licenseViewModel;
        BrowserPrefViewModel = browserPrefViewModel;
        RuleViewModel = ruleViewModel;
        _system = system;
        _launcher = launcher;
    }

    public ISettingsViewModel SettingsViewModel { get; }
    public ILicenseViewModel LicenseViewModel { get; }
    public IBrowserPrefViewModel BrowserPrefViewModel { get; }
    public IRuleViewModel RuleViewModel { get; }

    public Task HandleLaunchClicked()
    {
        // The launcher takes a collection of URLs; the typed URL is sent as a one-item collection.
        return _launcher.LaunchAsync([LaunchUrl]);
    }

    public Task HandleRefreshClicked()
    {
        return _system.SyncWithSystem();
    }

    public void Init()
    {
        _events.Subscribe<RuleEvent.Added>(HandleRuleChanged);
        _events.Subscribe<RuleEvent.Updated>(HandleRuleChanged);
        _events.Subscribe<RuleEvent.Removed>(HandleRuleChanged);
    }

    private Task HandleRuleChanged()
    {
        // Reruns the match for the unchanged URL, since a rule change can alter which browser it
        // opens in.
        return Tasks.ForVoid(() => OnLaunchUrlChanged(LaunchUrl));
    }

    partial void OnLaunchUrlChanged(string value)
    {
        Task.Run(async () =>
        {
            var browser = (await _launcher.GetMatchAsync(value)).Browser;
            // A lookup for a URL typed over since then is not shown.
            if (value == LaunchUrl)
                BrowserToLaunch = browser;
        });
    }
}
