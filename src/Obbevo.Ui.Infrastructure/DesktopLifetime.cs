/*
 * Exposes the running Avalonia application's lifetime when it is the classic desktop kind,
 * otherwise null.
 */
using Avalonia.Controls.ApplicationLifetimes;

namespace Obbevo.Ui.Infrastructure;

public static class DesktopLifetime
{
    public static IClassicDesktopStyleApplicationLifetime? App
        => Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
}
