/*
 * Backs the rule card markup, and its constructor only loads the XAML layout.
 */
using Avalonia.Controls;

namespace Obbevo.Ui.Controls;

public partial class RuleCard : UserControl
{
    public RuleCard()
    {
        this.InitializeComponent();
    }
}
