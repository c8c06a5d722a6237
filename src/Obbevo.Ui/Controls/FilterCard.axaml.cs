/*
 * Avalonia user control that only loads its declared layout.
 */
using Avalonia.Controls;

namespace Obbevo.Ui.Controls;

public partial class FilterCard : UserControl
{
    public FilterCard()
    {
        // Builds the child controls declared in the matching markup.
        InitializeComponent();
    }
}
