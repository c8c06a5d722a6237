/*
 * The rules screen: every rule in priority order (highest first) with the stored browsers and
 * profiles as its choices, a card to add a rule at the top, and delete, promote and demote for the
 * selection. The catch-all rule stays last and can be neither deleted nor moved. Edits of a card
 * are stored as they happen, one after another; rules added or removed elsewhere show up through
 * RuleEvent.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Obbevo.Application.Contracts;
using Obbevo.Application.Services;
using Obbevo.Domain;
using Obbevo.Domain.Events;
using Obbevo.Ui.Extensions;
using Obbevo.Ui.Model;
using static Obbevo.Application.Services.Threads;

namespace Obbevo.Ui.ViewModels;

public partial class RuleViewModel : ViewModelBase, IRuleViewModel
{
    private static readonly HashSet<string> _storedProperties =
        [nameof(ObservableRule.Pattern), nameof(ObservableRule.BrowserId), nameof(ObservableRule.ProfileId)];

    private readonly IRepo _repo;
    private readonly IEventService _events;
    private List<Browser> _browsers = [];
    private List<Profile> _profiles = [];
    private readonly SemaphoreSlim _listLock = new(1, 1);

    [ObservableProperty]
    private ObservableCollection<ObservableRule> _items = [];

    [ObservableProperty]
    private ObservableRule? _selection;

    [ObservableProperty]
    private ObservableRule _toAdd = ObservableRule.From(Rule.None);

    [ObservableProperty]
    private bool _haveSelection;

    [ObservableProperty]
    private bool _isSelectionCatchAll;

    [ObservableProperty]
    private bool _selectionIsFirst;

    [ObservableProperty]
    private bool _selectionIsLast;

    public RuleViewModel(IRepo repo, IEventService events)
    {
        _repo = repo;
        _events = events;
    }

    public void Init()
    {
        Items.CollectionChanged += (_, e) => Items.HandleChange(e, HandleItemChanged);

        _events.Subscribe<RuleEvent.Added>(added => Locked(() => Main.RunAsync(() => Show(added.Rule))));
        _events.Subscribe<RuleEvent.Removed>(removed => Locked(() => Main.RunAsync(() =>
        {
            if (Items.FirstOrDefault(item => item.Id == removed.Rule.Id) is { } match)
                Items.Remove(match);
        })));
        _events.Subscribe<BrowserEvent.Added>(LoadAsync);
        _events.Subscribe<BrowserEvent.Updated>(LoadAsync);
        _events.Subscribe<BrowserEvent.Removed>(LoadAsync);
        _events.Subscribe<ProfileEvent.Added>(LoadAsync);
        _events.Subscribe<ProfileEvent.Updated>(LoadAsync);
        _events.Subscribe<ProfileEvent.Removed>(LoadAsync);

        _ = Task.Run(LoadAsync);
    }

    /// <summary>
    /// Loading, the rule events and the saves of edits run one at a time, in the order they came.
    /// </summary>
    private async Task Locked(Func<Task> change)
    {
        await _listLock.WaitAsync();
        try
        {
            await change();
        }
        finally
        {
            _listLock.Release();
        }
    }

    /// <summary>
    /// Shows the stored rules with the stored browsers and profiles as their choices. The cards are
    /// made anew, choices first: a card on screen whose choices changed would lose its selection.
    /// </summary>
    private Task LoadAsync() => Locked(async () =>
    {
        var rules = await _repo.GetRules();
        _browsers = await _repo.GetBrowsers();
        _profiles = await _repo.GetProfiles();
        var mapped = rules.Select(rule => WithChoices(ObservableRule.From(rule))).ToList();

        await Main.RunAsync(() =>
        {
            ToAdd = WithChoices(ObservableRule.From(ToAdd.Map()));
            Items.Refill(mapped);
        });
    });

    /// <summary>
    /// Inserts the rule by its priority, unless the list already has it.
    /// </summary>
    private void Show(Rule rule)
    {
        if (Items.Any(item => item.Source.Id == rule.Id))
            return;
        var index = Items.TakeWhile(item => item.Priority >= rule.Priority).Count();
        Items.Insert(index, WithChoices(ObservableRule.From(rule)));
    }

    private ObservableRule WithChoices(ObservableRule rule) =>
        rule.WithBrowserChoices(_browsers).WithProfileChoices(_profiles);

    private void HandleItemChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not ObservableRule { IsValid: true } item || !_storedProperties.Contains(e.PropertyName ?? ""))
            return;

        _ = Locked(() => Task.Run(() => _repo.Update(item.Source)));
    }

    public async Task HandleAddClicked()
    {
        var toAdd = ToAdd;
        if (!toAdd.IsValid)
            return;

        var maxPriority = await _repo.GetRuleMaxPriority();
        toAdd.Priority = Math.Max(maxPriority + 1, 1);

        Items.Insert(0, toAdd);
        await _repo.Add(toAdd.Source);
        toAdd.Id = toAdd.Source.Id;

        ToAdd = WithChoices(ObservableRule.From(Rule.None));
    }

    public async Task HandleDeleteClicked()
    {
        var toDelete = Selection;
        if (toDelete is null || toDelete.IsCatchAll || !Items.Remove(toDelete))
            return;

        await _repo.Remove(toDelete.Source);
    }

    public Task HandlePromoteClicked()
    {
        var index = Selection is null ? -1 : Items.IndexOf(Selection);
        return index > 0 ? Swap(index, index - 1) : Tasks.None;
    }

    public Task HandleDemoteClicked()
    {
        var index = Selection is null ? -1 : Items.IndexOf(Selection);
        return index >= 0 && index < Items.Count - 1 ? Swap(index, index + 1) : Tasks.None;
    }

    /// <summary>
    /// Swaps the priorities of two neighbours and stores both; the catch-all never moves.
    /// </summary>
    private async Task Swap(int oldIndex, int newIndex)
    {
        var oldItem = Items[oldIndex];
        var newItem = Items[newIndex];
        if (oldItem.IsCatchAll || newItem.IsCatchAll)
            return;

        (oldItem.Priority, newItem.Priority) = (newItem.Priority, oldItem.Priority);
        Items.Move(oldIndex, newIndex);
        Selection = null;
        Selection = oldItem;

        await _repo.Update(oldItem.Source);
        await _repo.Update(newItem.Source);
    }

    partial void OnSelectionChanged(ObservableRule? value)
    {
        var index = value is null ? -1 : Items.IndexOf(value);
        HaveSelection = index >= 0;
        IsSelectionCatchAll = value?.IsCatchAll ?? false;
        SelectionIsFirst = index == 0;
        SelectionIsLast = index == Items.Count - 1 || (index >= 0 && Items[index + 1].IsCatchAll);
    }
}
