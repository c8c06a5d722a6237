/*
 * Code-behind of MainView; InitializeComponent only loads its XAML markup.
 */
using Avalonia.Controls;

namespace Obbevo.Ui.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        InitializeComponent();
    }
}
