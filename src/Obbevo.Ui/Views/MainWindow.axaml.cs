/*
 * Code-behind of the main window; InitializeComponent loads its XAML.
 */
using Avalonia.Controls;

namespace Obbevo.Ui.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
