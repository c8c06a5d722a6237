/*
 * Holds the editing state of one link rule: Show opens editing and raises DidShow, Apply turns
 * UserText into Pattern through the selected PatternType and raises DidApply, and Cancel closes
 * editing and clears UserText but keeps the last Pattern.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Obbevo.Application.Contracts.Events;

namespace Obbevo.Ui.Model;

public partial class PatternEdit : ObservableObject
{
    [ObservableProperty] private bool _isEditing;
    [ObservableProperty] private PatternType _patternType = PatternType.Contains;
    [ObservableProperty] private string _userText = string.Empty;
    [ObservableProperty] private string _pattern = string.Empty;

    public static ObservableCollection<PatternType> PatternTypes { get; } =
        new ObservableCollection<PatternType>(PatternType.All);

    public VoidEvent? DidApply { get; set; }
    public VoidEvent? DidShow { get; set; }

    public void Show()
    {
        IsEditing = true;
        DidShow?.Invoke();
    }

    public void Apply()
    {
        IsEditing = false;
        // Pattern is set before DidApply fires, so handlers read the new value.
        Pattern = PatternType.MapPattern(UserText);
        DidApply?.Invoke();
    }

    public void Cancel()
    {
        IsEditing = false;
        UserText = string.Empty;
    }
}
