/*
 * Wraps a domain filter as a bindable item. Every editable property except Id writes its new value
 * straight back into the wrapped filter and then recomputes IsValid. Each item owns a pattern
 * editor. Showing the editor seeds it from the item, and applying it copies its text and pattern
 * type back to the item, which then flow into the filter through the same change callbacks. From
 * builds an item from a stored filter, and Filter.None serves as the blank starting filter.
 */
namespace Obbevo.Ui.Model;

using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using Domain;

public partial class ObservableFilter : Model
{
    [ObservableProperty]
    private int _id;

    /// <summary>
    /// Zero, the default, and any negative id count as no id.
    /// </summary>
    public bool HasId => Id > 0;

    [ObservableProperty]
    [NotNull]
    private string _name = string.Empty;

    [ObservableProperty]
    private string _userText = string.Empty;

    [ObservableProperty]
    [NotNull]
    private string _template = string.Empty;

    [ObservableProperty]
    [NotNull]
    private PatternType _patternType = PatternType.Glob;

    [ObservableProperty]
    private int _priority;

    [ObservableProperty]
    private bool _isEnabled;

    [ObservableProperty]
    private bool _isValid;

    public Filter Source { get; private init; } = Filter.None;
    public PatternEdit Editor { get; private init; } = new();

    public ObservableFilter()
    {
        Editor.DidApply += () =>
        {
            UserText = Editor.UserText;
            PatternType = Editor.PatternType;
        };

        Editor.DidShow += () =>
        {
            Editor.PatternType = Source.PatternType;
            Editor.UserText = UserText;
        };
    }

    public static ObservableFilter From(Filter source) => new()
    {
        Id = source.Id,
        Priority = source.Priority,
        IsEnabled = source.IsEnabled,
        Name = source.Name,
        UserText = source.Pattern,
        Template = source.Template,
        Source = source,
        PatternType = source.PatternType
    };

    private void CheckIsValid()
    {
        // Valid only with no errors and with Name, UserText and Template all non-blank, so a Name
        // of "   " makes it false. Priority, IsEnabled and PatternType don't enter the result but
        // still trigger a recheck.
        IsValid = !HasErrors
            && !string.IsNullOrWhiteSpace(Name)
            && !string.IsNullOrWhiteSpace(UserText)
            && !string.IsNullOrWhiteSpace(Template);
    }

    partial void OnPriorityChanged(int value)
    {
        Source.Priority = value;
        CheckIsValid();
    }

    partial void OnIsEnabledChanged(bool value)
    {
        Source.IsEnabled = value;
        CheckIsValid();
    }

    partial void OnNameChanged(string value)
    {
        Source.Name = value;
        CheckIsValid();
    }

    partial void OnUserTextChanged(string value)
    {
        Source.Pattern = value;
        CheckIsValid();
    }

    partial void OnTemplateChanged(string value)
    {
        Source.Template = value;
        CheckIsValid();
    }

    partial void OnPatternTypeChanged(PatternType value)
    {
        Source.PatternType = value;
        CheckIsValid();
    }
}
