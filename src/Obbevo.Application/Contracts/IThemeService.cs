/*
 * Exposes the dark mode setting and an async call that toggles it.
 */
using Obbevo.Application.Services.Config;

namespace Obbevo.Application.Contracts;

public interface IThemeService
{
    public DarkModeConfig DarkMode { get; }

    Task ToggleDarkMode();
}
