/*
 * Tells a desktop lifetime from a single-view (mobile) one by a type test and hands back the cast
 * lifetime. A null lifetime gives false, and NotNullWhen lets callers use the out value unchecked
 * after true.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls.ApplicationLifetimes;

namespace Obbevo.Ui;

public static class LifetimeExtensions
{
    public static bool IsDesktop(this IApplicationLifetime? lifetime, [NotNullWhen(true)] out IClassicDesktopStyleApplicationLifetime? desktop)
    {
        desktop = lifetime as IClassicDesktopStyleApplicationLifetime;
        return desktop is not null;
    }

    public static bool IsMobile(this IApplicationLifetime? lifetime, [NotNullWhen(true)] out ISingleViewApplicationLifetime? mobile)
    {
        mobile = lifetime as ISingleViewApplicationLifetime;
        return mobile is not null;
    }
}
