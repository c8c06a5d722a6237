/*
 * Wraps a Rule for editing and writes every property change back to Source. It keeps the selected
 * Browser and Profile objects in step with their IDs. The profiles offered are always filtered
 * down to those whose BrowserId matches the current browser. Patterns are screened for bare
 * asterisks before they are stored, and IsValid combines that error with a non-blank pattern and
 * browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Obbevo.Domain;
using CommunityToolkit.Mvvm.ComponentModel;
using Obbevo.Application.Contracts.Events;

namespace Obbevo.Ui.Model;

public partial class ObservableRule : Model
{
    [ObservableProperty] private int _id;

    [ObservableProperty] private int _priority;

    [ObservableProperty] private string _pattern = string.Empty;

    [ObservableProperty] private RuleType _type;

    [ObservableProperty] private BrowserId _browserId = BrowserId.None;

    [ObservableProperty] private ProfileId _profileId = ProfileId.None;

    [ObservableProperty] private Dictionary<BrowserId, Browser> _browserChoices = new();

    [ObservableProperty] private Dictionary<ProfileId, Profile> _profileChoices = new();

    /// <summary>
    /// Every supplied profile, unfiltered; ProfileChoices is rebuilt from this whenever the browser
    /// changes.
    /// </summary>
    private Dictionary<ProfileId, Profile> _allProfileChoices = new();

    [ObservableProperty] private Browser _browser = Browser.Unknown;
    [ObservableProperty] private Profile _profile = Profile.None;

    [ObservableProperty] private bool _isValid;
    [ObservableProperty] private bool _haveBrowserChoices;
    [ObservableProperty] private bool _haveProfileChoices;

    public Rule Source { get; private init; } = Rule.None;
    public PatternEdit Editor { get; private init; } = new PatternEdit();

    public bool IsCatchAll => Pattern == Rule.CatchAll.Pattern;

    public ObservableRule()
    {
        // DidShow loads the current pattern into the editor and detects its type, and DidApply
        // copies the edited pattern back, so applied text still passes through the asterisk check.
        Editor.DidApply += () =>
        {
            Pattern = Editor.Pattern;
        };
        Editor.DidShow += () =>
        {
            Editor.UserText = Pattern;
            Editor.PatternType = PatternType.FromString(Pattern);
        };
    }

    public Rule Map() => new(Id, Priority, Pattern, Type, BrowserId.Value, ProfileId.Value);

    public static ObservableRule From(Rule source) => new()
    {
        Id = source.Id,
        Priority = source.Priority,
        Pattern = source.Pattern,
        Type = source.Type,
        BrowserId = BrowserId.From(source.BrowserId),
        ProfileId = ProfileId.From(source.ProfileId),
        Source = source
    };

    public ObservableRule WithBrowserChoices(IEnumerable<Browser> choices)
    {
        // ToDictionary throws if two browsers share an Id.
        BrowserChoices = choices.ToDictionary(b => new BrowserId(b.Id));
        SetBrowser();
        return this;
    }

    public ObservableRule WithProfileChoices(IEnumerable<Profile> choices)
    {
        _allProfileChoices = choices.ToDictionary(p => new ProfileId(p.Id));
        // Re-filtering here lets this call come before or after WithBrowserChoices; if it comes
        // after, the earlier filter simply ran on an empty list.
        SetProfileChoices();
        SetProfile();
        return this;
    }

    /// <summary>
    /// Matches an asterisk not preceded by a dot or backslash: "*.example.com" matches, while
    /// "a.*b" and "a\*" do not.
    /// </summary>
    [GeneratedRegex(@"(?<![\.\\])\*")]
    private static partial Regex BadAsteriskRegex();
    private static bool HasBadAsterisk(string pattern) => BadAsteriskRegex().IsMatch(pattern);

    partial void OnPriorityChanged(int value)
    {
        Source.Priority = value;
    }

    /// <summary>
    /// Runs before the value is stored, so the error is already recorded when OnPatternChanged
    /// calls CheckIsValid; for "*.example.com" the message suggests ".*.example.com".
    /// </summary>
    partial void OnPatternChanging(string value)
    {
        if (HasBadAsterisk(value))
            SetError(nameof(Pattern), $"Invalid regex. Did you mean {value.Replace("*", ".*")} ?");
        else
            ClearErrors(nameof(Pattern));
    }

    partial void OnPatternChanged(string value)
    {
        Source.Pattern = value;
        CheckIsValid();
    }

    partial void OnTypeChanged(RuleType value)
    {
        Source.Type = value;
    }

    partial void OnBrowserIdChanged(BrowserId value)
    {
        Source.BrowserId = value.Value;
        SetBrowser();
        CheckIsValid();
    }

    partial void OnProfileIdChanged(ProfileId value)
    {
        Source.ProfileId = value.Value;
        SetProfile();
        CheckIsValid();
    }

    partial void OnBrowserChoicesChanged(Dictionary<BrowserId, Browser> value)
    {
        HaveBrowserChoices = value.Count > 0;
        SetBrowser();
    }

    partial void OnProfileChoicesChanged(Dictionary<ProfileId, Profile> value)
    {
        HaveProfileChoices = value.Count > 0;
        SetProfile();
    }

    /// <summary>
    /// Choosing a Browser object feeds back through OnBrowserIdChanged, which re-filters profiles;
    /// a null choice becomes an empty ID.
    /// </summary>
    partial void OnBrowserChanged(Browser value)
    {
        BrowserId = new BrowserId(value?.Id ?? "");
    }

    partial void OnProfileChanged(Profile value)
    {
        ProfileId = new ProfileId(value?.Id ?? "");
    }

    private void SetBrowser()
    {
        // An ID missing from the choices leaves Browser at its previous value.
        if (BrowserChoices.TryGetValue(BrowserId, out var b))
        {
            Browser = b;
        }

        SetProfileChoices();
    }

    private void SetProfile()
    {
        if (ProfileChoices.TryGetValue(ProfileId, out var p))
        {
            Profile = p;
        }
    }

    private void SetProfileChoices()
    {
        // Assigning a new dictionary raises OnProfileChoicesChanged, which re-runs SetProfile; if
        // ProfileId is not among the filtered profiles, Profile keeps its previous value.
        ProfileChoices = _allProfileChoices
            .Where(prof => prof.Value.BrowserId == BrowserId.Value)
            .ToDictionary(prof => prof.Key, prof => prof.Value);
    }

    private void CheckIsValid()
    {
        // A profile is not required for the rule to count as valid.
        IsValid = !HasErrors && !string.IsNullOrWhiteSpace(Pattern) && !string.IsNullOrWhiteSpace(BrowserId.Value);
    }
}
