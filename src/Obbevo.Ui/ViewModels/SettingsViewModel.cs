/*
 * The settings screen: the dark-mode toggle and whether Obbevo is the system's default browser.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Application.Services;

namespace Obbevo.Ui.ViewModels;

/// <summary>
/// Design-time settings screen over the empty theme and browser services, so the previewer needs no
/// stored setting or system access.
/// </summary>
public class DesignSettingsViewModel()
    : SettingsViewModel(new EmptyThemeService(), new EmptyBrowserService()),
        IEmptyPattern;

public partial class SettingsViewModel : ViewModelBase, ISettingsViewModel
{
    private readonly IThemeService _theme;
    private readonly ISetsDefaultBrowser _defaulter;
    /// <summary>
    /// Finishes once the starting values are read. Both click handlers wait on it so that a toggle
    /// never races the first read; if that read fails, every later click throws.
    /// </summary>
    private readonly Task _loaded;

    [ObservableProperty]
    private bool _isDarkMode;

    [ObservableProperty]
    private bool _isDefaultBrowser;

    public SettingsViewModel(IThemeService theme, ISetsDefaultBrowser defaulter)
    {
        _theme = theme;
        _defaulter = defaulter;

        _loaded = Task.Run(async () =>
        {
            IsDarkMode = await _theme.DarkMode.Get();
            IsDefaultBrowser = await _defaulter.GetIsDefaultBrowserAsync();
        });
    }

    public async Task HandleDarkModeClicked()
    {
        await _loaded;
        await _theme.ToggleDarkMode();
        // The shown state is read back after the toggle instead of being negated locally, so it
        // matches what was stored.
        IsDarkMode = await _theme.DarkMode.Get();
    }

    public async Task HandleDefaultBrowserClicked()
    {
        await _loaded;
        await _defaulter.ToggleDefaultBrowserAsync();
        IsDefaultBrowser = await _defaulter.GetIsDefaultBrowserAsync();
    }
}
