/*
 * Keeps the application's light or dark theme in line with the stored setting: Init applies the
 * current value, and ToggleDarkMode flips the stored value, saves it and then applies it.
 */
using Avalonia.Styling;
using Avalonia.Threading;
using Obbevo.Application.Contracts;
using Obbevo.Application.Services.Config;

namespace Obbevo.Ui.Services;

/// <summary>
/// Applies the stored dark-mode setting to the application's theme variant.
/// </summary>
public class ThemeService(DarkModeConfig darkMode) : IThemeService
{
    public DarkModeConfig DarkMode => darkMode;

    public void Init() => Apply(DarkMode.Value);

    public async Task ToggleDarkMode()
    {
        var isDarkMode = !await DarkMode.Get();
        await DarkMode.Set(isDarkMode);
        Apply(isDarkMode);
    }

    private static void Apply(bool isDarkMode)
    {
        // Without a running Avalonia application there is nothing to restyle; posting to the UI
        // thread lets callers on any thread change the theme.
        if (Avalonia.Application.Current is not { } app)
            return;
        Dispatcher.UIThread.Post(() => app.RequestedThemeVariant = isDarkMode ? ThemeVariant.Dark : ThemeVariant.Light);
    }
}
