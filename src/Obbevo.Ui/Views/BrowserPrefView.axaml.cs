/*
 * Code-behind of BrowserPrefView; InitializeComponent only loads its XAML markup.
 */
using Avalonia.Controls;

namespace Obbevo.Ui.Views;

public partial class BrowserPrefView : UserControl
{
    public BrowserPrefView()
    {
        InitializeComponent();
    }
}
