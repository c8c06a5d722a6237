/*
 * Base class for bindable objects: derived setters call Set, which stores a changed value and
 * raises PropertyChanged named after the calling property.
 */
namespace Obbevo.Domain;
using System.ComponentModel;
using System.Runtime.CompilerServices;

public class HasProperties : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected bool Set<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        // Equal values return false without raising the event, so views are not told of changes
        // that did not happen.
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }
        field = value;
        NotifyPropertyChanged(propertyName);
        return true;
    }

    protected void NotifyPropertyChanged([CallerMemberName] string? propertyName = null)
        => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
