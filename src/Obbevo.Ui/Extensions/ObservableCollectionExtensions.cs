/*
 * Extension helpers for ObservableCollection: Refill swaps contents through per-item removals and
 * then adds, while HandleChange reads a collection-change event's args and attaches or detaches a
 * property-changed handler on the items they report.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Obbevo.Ui.Extensions;

public static class ObservableCollectionExtensions
{
    public static void Refill<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
    {
        // One by one, so that each removal names its item (a Reset names none).
        for (var i = collection.Count - 1; i >= 0; i--)
            collection.RemoveAt(i);
        // Each added item raises its own Add notification.
        collection.AddRange(items);
    }

    public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            collection.Add(item);
        }
    }

    /// <summary>
    /// Only Reset, Remove and Add actions are acted on; other actions leave subscriptions as they
    /// are.
    /// </summary>
    public static void HandleChange<T>(this ObservableCollection<T> items, NotifyCollectionChangedEventArgs e, PropertyChangedEventHandler handleChange) where T : INotifyPropertyChanged
    {
        // Reset carries no OldItems, so the handler is detached from whatever the collection holds
        // when this runs.
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            foreach (T item in items)
            {
                item.PropertyChanged -= handleChange;
            }
        }

        if (e is
            { Action: NotifyCollectionChangedAction.Remove, OldItems: not null })
        {
            foreach (object? oldItem in e.OldItems)
            {
                // Null entries and items not implementing the interface are skipped.
                if (oldItem is INotifyPropertyChanged item)
                {
                    item.PropertyChanged -= handleChange;
                }
            }
        }

        if (e is { Action: NotifyCollectionChangedAction.Add, NewItems: not null })
        {
            foreach (object? newItem in e.NewItems)
            {
                if (newItem is INotifyPropertyChanged item)
                {
                    // An item reported as added twice gets the handler twice, as += does not check
                    // for an existing subscription.
                    item.PropertyChanged += handleChange;
                }
            }
        }
    }
}
