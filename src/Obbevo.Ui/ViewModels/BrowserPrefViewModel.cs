/*
 * Keeps the observable list of configured browsers in step with the repository and the browser
 * events. The constructor subscribes to add and remove events, hooks item property changes so each
 * edit is written back through the repository, and starts a background load that refills the list.
 * Adding writes the draft browser to the repository and relies on the Added event to show it in
 * the list. Deleting removes the selected entry, then moves its rules to the first remaining
 * browser, or to a newly stored Unknown browser when none is left.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Application.Services;
using static Obbevo.Application.Services.Threads;
using Obbevo.Domain;
using Obbevo.Domain.Events;
using Obbevo.Ui.Extensions;
using Obbevo.Ui.Model;

namespace Obbevo.Ui.ViewModels;

/// <summary>
/// Parameterless subclass wired to empty repository, event and sync services.
/// </summary>
public class DesignBrowserPrefViewModel()
    : BrowserPrefViewModel(new EmptyRepo(), new EmptyEventService(), new EmptySystemSyncService()),
        IEmptyPattern;

public partial class BrowserPrefViewModel : ViewModelBase, IBrowserPrefViewModel
{
    private readonly IRepo _repo;
    private readonly IEventService _events;
    private readonly ISyncsSystem _setup;

    [ObservableProperty]
    private ObservableCollection<ObservableBrowser> _items = new();

    [ObservableProperty]
    private ObservableBrowser _selection = ObservableBrowser.From(Browser.Unknown);

    /// <summary>
    /// Draft browser bound to the add form; replaced by a fresh Custom browser after each add.
    /// </summary>
    [ObservableProperty]
    private ObservableBrowser _toAdd = ObservableBrowser.From(Browser.Custom);

    [ObservableProperty]
    private bool _haveSelection = false;

    public BrowserPrefViewModel(IRepo repo, IEventService events, ISyncsSystem setup)
    {
        _repo = repo;
        _events = events;
        _setup = setup;

        _events.Subscribe<BrowserEvent.Added>(e => Main.RunAsync(() => Items.Add(ObservableBrowser.From(e.Browser))));
        _events.Subscribe<BrowserEvent.Removed>(e => Main.RunAsync(() =>
        {
            // Matching by Id tolerates an entry that is already gone, since HandleDeleteClicked
            // removes the item from Items before the repository removes it.
            var existing = Items.FirstOrDefault(item => item.Id == e.Browser.Id);
            if (existing != null)
                Items.Remove(existing);
        }));
        Items.CollectionChanged += (_, e) => Items.HandleChange(e, HandleItemChanged);
        // Starts loading off the calling thread so the constructor returns at once.
        Task.Run(LoadAsync);
    }

    private void HandleItemChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not ObservableBrowser item)
            return;
        // A null property name is skipped, so only named property changes are written back.
        if (e.PropertyName == null)
            return;
        _repo.Update(item.Source);
    }

    private void RequireValid(ObservableBrowser browser)
    {
        var exists = Items.Any(item => item.Id == browser.Id);
        if (exists)
            throw new System.InvalidOperationException("Browser already exists");
    }

    private async Task LoadAsync()
    {
        var browsers = await _repo.GetBrowsers();
        var mapped = browsers.Select(ObservableBrowser.From).ToList();
        // The refill is handed to Main.RunAsync rather than run on the background thread LoadAsync
        // was started on.
        await Main.RunAsync(() => Items.Refill(mapped));
    }

    public async Task HandleAddClicked()
    {
        await _repo.Add(ToAdd.Map());
        ToAdd = ObservableBrowser.From(Browser.Custom);
    }

    public async Task HandleDeleteClicked()
    {
        var selection = Selection;
        if (!Items.Remove(selection))
            return;

        // Rules are read and moved before the browser is removed, while they are still linked to its id.
        var rules = await GetRules(selection);
        await AddRulesBack(rules);
        await _repo.TryRemoveBrowser(selection.Id);
    }

    private Task<List<Rule>> GetRules(ObservableBrowser selection) =>
        _repo.GetRulesForBrowser(selection.Source);

    private async Task AddRulesBack(List<Rule> rules)
    {
        // Example: deleting one of two browsers moves every rule to the remaining one; deleting
        // the last one stores Browser.Unknown and points the rules there.
        var newBrowser = Items.FirstOrDefault()?.Source;
        if (newBrowser is null)
        {
            newBrowser = Browser.Unknown;
            await _repo.Add(newBrowser);
        }

        foreach (var rule in rules)
        {
            rule.BrowserId = newBrowser.Id;
            await _repo.Update(rule);
        }
    }

    partial void OnSelectionChanged(ObservableBrowser value)
    {
        // Null and the Unknown placeholder both count as no selection.
        HaveSelection = value is not null && value.Type != BrowserType.Unknown;
    }
}
