/*
 * Avalonia user control whose code-behind only loads its XAML markup.
 */
using Avalonia.Controls;

namespace Obbevo.Ui.Views;

public partial class FilterView : UserControl
{
    public FilterView()
    {
        // Builds the control's visual content from its paired XAML markup.
        InitializeComponent();
    }
}
