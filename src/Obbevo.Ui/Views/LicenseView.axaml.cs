/*
 * Code-behind of LicenseView; InitializeComponent only loads its XAML markup.
 */
using Avalonia.Controls;

namespace Obbevo.Ui.Views;

public partial class LicenseView : UserControl
{
    public LicenseView()
    {
        InitializeComponent();
    }
}
