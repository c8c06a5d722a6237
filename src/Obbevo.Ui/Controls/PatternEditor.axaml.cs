/*
 * Avalonia user control whose constructor loads its paired XAML markup.
 */
using Avalonia.Controls;

namespace Obbevo.Ui.Controls;

public partial class PatternEditor : UserControl
{
    public PatternEditor()
    {
        InitializeComponent(loadXaml: true);
    }
}
