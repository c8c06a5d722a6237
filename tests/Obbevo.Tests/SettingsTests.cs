/*
 * Tests the settings screen on fresh containers inside a TestHome. Dark mode must persist so that
 * a new container reads the stored value. The default-browser toggle works through xdg-settings,
 * using desktop files placed in the temporary HOME. The start-up request to become the default
 * browser must happen only once.
 */
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Application.Services.Config;
using Obbevo.Infrastructure.System;
using Obbevo.Ui.ViewModels;

namespace Obbevo.Tests;

public class SettingsTests
{
    [Fact]
    public async Task DarkModeToggle_StoresTheOppositeValue_WhichANewThemeServiceReads()
    {
        using var home = new TestHome();
        var settings = (SettingsViewModel)home.Build().Get<ISettingsViewModel>();

        // Dark mode starts out true, as RepoTests shows, so one click stores false.
        await settings.HandleDarkModeClicked();

        Assert.False(settings.IsDarkMode);
        Assert.False(await home.Build().Get<IThemeService>().DarkMode.Get());
    }

    [Fact]
    public async Task DefaultBrowserToggle_SwitchesWhatXdgSettingsNames()
    {
        using var home = new TestHome();
        var applications = Directory.CreateDirectory(Path.Combine(home.Dir, ".local", "share", "applications")).FullName;
        // The Firefox entry declares itself a handler for http and https, so xdg-settings has
        // another browser to switch back to.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "obbevo.desktop"), Path.Combine(applications, "obbevo.desktop"));
        File.WriteAllText(Path.Combine(applications, "firefox_firefox.desktop"),
            "[Desktop Entry]\nType=Application\nName=Firefox\nExec=firefox %u\nMimeType=text/html;x-scheme-handler/http;x-scheme-handler/https;x-scheme-handler/about;x-scheme-handler/unknown;\n");
        // The programs that the desktop entries run are replaced with stubs that just exit.
        home.AddProgram("obbevo", "exit 0");
        home.AddProgram("firefox", "exit 0");
        var settings = (SettingsViewModel)home.Build().Get<ISettingsViewModel>();

        await settings.HandleDefaultBrowserClicked();
        Assert.True(settings.IsDefaultBrowser);
        // Here the real xdg-settings is run, and it reads the default from the temporary HOME.
        Assert.Equal("obbevo.desktop", await DefaultWebBrowser());

        await settings.HandleDefaultBrowserClicked();
        Assert.False(settings.IsDefaultBrowser);
        Assert.Equal("firefox_firefox.desktop", await DefaultWebBrowser());
    }

    [Fact]
    public async Task Start_AsksOnceToBeTheDefaultBrowser_AndStoresWhenItAsked()
    {
        using var home = new TestHome();
        // The recorder prints nothing, so each "get" returns no browser name.
        home.AddRecorder("xdg-settings");

        await home.Build().Get<ISyncsSystem>().SetDefaultBrowserAsync();
        await home.Build().Get<ISyncsSystem>().SetDefaultBrowserAsync();

        // The first start runs "get" and then "set". The second start only runs "get", because the
        // time of asking was stored. Call files are named by nanosecond time and sorted, so they
        // come back in order.
        Assert.Equal(["get", "set", "get"], home.Calls("xdg-settings").Select(call => call[0]));
        Assert.True(home.Build().Get<LastAskedToBeDefaultBrowser>().IsSet);
    }

    /// <summary>
    /// Item2 holds the output lines. Single requires exactly one line of output.
    /// </summary>
    private static async Task<string> DefaultWebBrowser() =>
        (await Proc.RunAsync("xdg-settings", "get", "default-web-browser")).Item2.Single();
}
