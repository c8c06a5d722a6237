using Avalonia.Markup.Xaml.Styling;

namespace Obbevo.Ui.Styles;

public static class StyleLoader
{
    /// <summary>
    /// Adds the application's own styles and brushes after the theme.
    /// </summary>
    public static void LoadStyles()
    {
        var baseUri = new Uri("avares://Obbevo.Ui/");
        Avalonia.Application.Current!.Styles.Add(new StyleInclude(baseUri) { Source = new Uri("avares://Obbevo.Ui/Styles/Obbevo.axaml") });
    }
}
