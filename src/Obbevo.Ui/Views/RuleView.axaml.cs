/*
 * Backs the rule list view, whose constructor loads its XAML layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Obbevo.Ui.Views;

public partial class RuleView : UserControl
{
    public RuleView()
    {
        InitializeComponent();
    }
}
