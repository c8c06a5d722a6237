/*
 * Wraps a Browser for editing: each change to name, command or type is written straight through to
 * the Source object. IsValid is recomputed only when the name or command changes, and it requires
 * both to be non-blank.
 */
using System;
using Obbevo.Domain;

using CommunityToolkit.Mvvm.ComponentModel;

namespace Obbevo.Ui.Model;

public partial class ObservableBrowser : ObservableObject
{
    [ObservableProperty] private string _id = string.Empty;

    [ObservableProperty] private string _cosmeticName = string.Empty;

    [ObservableProperty] private string _command = string.Empty;

    [ObservableProperty] private BrowserType _type;

    [ObservableProperty] private bool _isValid;

    public Browser Source { get; private init; } = Browser.Unknown;

    /// <summary>
    /// Id is not passed, so the new Browser carries only the name, type and command.
    /// </summary>
    public Browser Map() => new(CosmeticName, Type, Command);

    public static ObservableBrowser From(Browser source) =>
        new()
        {
            Id = source.Id,
            CosmeticName = source.CosmeticName,
            Type = source.Type,
            Command = source.Command,
            Source = source
        };

    partial void OnCosmeticNameChanged(string value)
    {
        Source.CosmeticName = value;
        CheckIsValid();
    }

    partial void OnCommandChanged(string value)
    {
        Source.Command = value;
        CheckIsValid();
    }

    partial void OnTypeChanged(BrowserType value)
    {
        Source.Type = value;
    }

    private void CheckIsValid()
    {
        IsValid = !string.IsNullOrWhiteSpace(CosmeticName) && !string.IsNullOrWhiteSpace(Command);
    }
}
