/*
 * Keeps the ordered list of filters that the UI edits in step with the repository and with filter
 * add and remove events. Init must be called once after construction, because the constructor
 * neither subscribes nor loads. Init hooks item changes, subscribes to events and starts a
 * background load whose results are put into Items on the main thread. Adding, deleting and
 * reordering change Items first and then the store.
 */
namespace Obbevo.Ui.ViewModels;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Application.Contracts;
using Application.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain;
using Domain.Events;
using Extensions;
using Model;

public interface IFilterViewModel
{ }

public partial class FilterViewModel : ViewModelBase, IFilterViewModel
{
    private IRepo _repo;
    private IEventService _events;

    public FilterViewModel(
        IRepo repo,
        IEventService events)
    {
        _repo = repo;
        _events = events;

        _items = [];
        _selection = ObservableFilter.From(Filter.None);
        _toAdd = ObservableFilter.From(Filter.None);
    }

    public void Init()
    {
        Items.CollectionChanged += (_, e) => Items.HandleChange(e, HandleItemChanged);

        _events.Subscribe<FilterEvent.Added>(added =>
        {
            // An added filter whose pattern equals an item's text is skipped, so an item already
            // in the list is not inserted twice.
            if (Items.FirstOrDefault(item => item.UserText == added.Filter.Pattern) is null)
            {
                Items.Insert(0, ObservableFilter.From(added.Filter));
            }
        });

        _events.Subscribe<FilterEvent.Removed>(removed =>
        {
            if (Items.FirstOrDefault(item => item.Id == removed.Filter.Id) is { } match)
            {
                _ = Items.Remove(match);
            }
        });

        _ = Task.Run(LoadAsync);
    }

    #region Item events

    private void HandleItemChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not ObservableFilter item)
        {
            return;
        }

        // Any property change of an item sends its whole wrapped filter to the repository on a
        // background task that nobody awaits.
        _ = Task.Run(async () => await _repo.Update(item.Source));
    }

    #endregion

    #region Load

    private async Task LoadAsync()
    {
        var filters = await _repo.GetFilters();
        var mapped = filters.Select(ObservableFilter.From).ToList();

        ToAdd = ObservableFilter.From(Filter.None);

        // The collection is refilled on the main thread rather than on the background thread that
        // ran the load.
        await Threads.Main.RunAsync(() => Items.Refill(mapped));
    }

    #endregion

    #region Command handlers

    public void HandleBeginAddClicked()
    {
        IsAdding = true;
    }

    public void HandleCancelAddClicked()
    {
        IsAdding = false;
    }

    public async Task HandleConfirmAddClicked()
    {
        IsAdding = false;

        // The new item appears at the top before the repository call finishes, and AddAndSort
        // fills in its priority and id afterwards.
        Items.Insert(0, ToAdd);

        await AddAndSort(ToAdd);

        ToAdd = ObservableFilter.From(Filter.None);
    }

    private async Task AddAndSort(ObservableFilter toAdd)
    {
        var maxPriority = await _repo.GetFilterMaxPriority();
        // A new filter takes the next priority above the current maximum but never less than 1, so
        // a maximum of 4 gives 5 and a maximum of 0 or less gives 1.
        var priority = Math.Max(maxPriority + 1, 1);

        toAdd.Priority = priority;

        await _repo.Add(toAdd.Source);

        // The id is read back after Add so that an id set on the wrapped filter during Add reaches
        // the item and HasId.
        toAdd.Id = toAdd.Source.Id;
    }

    public async Task HandleDeleteClicked()
    {
        var toDelete = Selection;

        // Returns early when the selection is not in the list, so nothing outside Items is removed
        // from the store.
        if (!Items.Remove(toDelete))
        {
            return;
        }

        await _repo.Remove(toDelete.Source);
    }

    public void HandlePromoteClicked()
    {
        Promote(Items.IndexOf(Selection));
    }

    public void HandleDemoteClicked()
    {
        Demote(Items.IndexOf(Selection));
    }

    private void Promote(int index)
    {
        if (index > 0)
        {
            Swap(index, index - 1);
        }
    }

    private void Demote(int index)
    {
        if (index >= 0 && index < Items.Count - 1)
        {
            Swap(index, index + 1);
        }
    }

    /// <summary>
    /// Exchanges both the priorities and the positions of two neighbours, then selects the moved
    /// item at its new index. For example, promoting index 2 swaps it with index 1, and the two
    /// items trade priorities.
    /// </summary>
    private void Swap(int oldIndex, int newIndex)
    {
        var oldItem = Items[oldIndex];
        var newItem = Items[newIndex];
        var oldPriority = Items[oldIndex].Priority;
        var newPriority = Items[newIndex].Priority;

        oldItem.Priority = newPriority;
        newItem.Priority = oldPriority;

        (Items[oldIndex], Items[newIndex]) = (Items[newIndex], Items[oldIndex]);
        Selection = Items[newIndex];
    }

    #endregion

    [ObservableProperty]
    [NotNull]
    private ObservableCollection<ObservableFilter>? _items;

    [ObservableProperty]
    [NotNull]
    private ObservableFilter? _selection;

    [ObservableProperty]
    [NotNull]
    private ObservableFilter? _toAdd;

    [ObservableProperty]
    private bool _haveSelection;

    [ObservableProperty]
    private bool _selectionIsFirst;

    [ObservableProperty]
    private bool _selectionIsLast;

    [ObservableProperty]
    private bool _isAdding;

    partial void OnSelectionChanged(ObservableFilter? value)
    {
        HaveSelection = value is not null;
        // First and last are judged by equal priority with the ends of the list, not by reference.
        // With a null selection and an empty list both sides are null, so both flags come out
        // true.
        SelectionIsFirst = value?.Priority == Items.FirstOrDefault()?.Priority;
        SelectionIsLast = value?.Priority == Items.LastOrDefault()?.Priority;
    }
}
