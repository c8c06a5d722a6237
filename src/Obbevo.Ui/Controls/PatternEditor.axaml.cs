using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace Obbevo.Ui.Controls;

public partial class PatternEditor : UserControl
{
    public PatternEditor()
    {
        InitializeComponent(loadXaml: true);
    }
}
