/*
 * Code-behind that builds the settings view's controls from its markup.
 */
using Avalonia.Controls;

namespace Obbevo.Ui.Views;

public partial class SettingsView : UserControl
{
    public SettingsView()
    {
        InitializeComponent();
    }
}
