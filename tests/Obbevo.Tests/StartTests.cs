/*
 * Checks that the Linux container resolves MainViewModel together with its four screen view
 * models, and that the design-time composition root also gives a MainViewModel.
 */
using Obbevo.Ui.ViewModels;

namespace Obbevo.Tests;

public class StartTests
{
    [Fact]
    public void LinuxContainer_ResolvesTheMainViewModelWithItsFourScreens()
    {
        using var home = new TestHome();
        var root = home.Build();

        var main = Assert.IsType<MainViewModel>(root.Get<IMainViewModel>());

        Assert.IsType<RuleViewModel>(main.RuleViewModel);
        Assert.IsType<BrowserPrefViewModel>(main.BrowserPrefViewModel);
        Assert.IsType<SettingsViewModel>(main.SettingsViewModel);
        Assert.IsType<LicenseViewModel>(main.LicenseViewModel);
        Assert.IsType<MainViewModel>(new Obbevo.Ui.DesignUiCompositionRoot().Build().Get<IMainViewModel>());
    }
}
