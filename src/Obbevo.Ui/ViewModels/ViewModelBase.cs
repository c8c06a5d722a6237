using CommunityToolkit.Mvvm.ComponentModel;

namespace Obbevo.Ui.ViewModels;

/// <summary>
/// Base of the screens' view models; ViewLocator shows each through the view of the same name.
/// </summary>
public class ViewModelBase : ObservableObject;

public interface IViewLocator;

public interface IMainViewModel;

public interface ISettingsViewModel;

public interface ILicenseViewModel;

public interface IBrowserPrefViewModel;

public interface IRuleViewModel;
