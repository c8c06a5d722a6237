/*
 * Holds at most one validation message per property for views that bind through
 * INotifyDataErrorInfo. Subclasses set and clear messages, and each change raises ErrorsChanged
 * for that property and then a change of HasErrors.
 */
using System.Collections;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Obbevo.Ui.Model;

/// <summary>
/// An observable object that keeps one error message per property and tells views of them.
/// </summary>
public class Model : ObservableObject, INotifyDataErrorInfo
{
    private readonly Dictionary<string, string> _errors = [];

    public bool HasErrors => _errors.Count > 0;

    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

    /// <summary>
    /// A null name, or a property without a message, gives an empty sequence rather than null.
    /// </summary>
    public IEnumerable GetErrors(string? propertyName) =>
        propertyName is not null && _errors.TryGetValue(propertyName, out var error) ? new[] { error } : Array.Empty<string>();

    protected void SetError(string propertyName, string message)
    {
        _errors[propertyName] = message;
        OnErrorsChanged(propertyName);
    }

    protected void ClearErrors(string propertyName)
    {
        // Clearing a property that has no message raises no event.
        if (_errors.Remove(propertyName))
            OnErrorsChanged(propertyName);
    }

    private void OnErrorsChanged(string propertyName)
    {
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        OnPropertyChanged(nameof(HasErrors));
    }
}
