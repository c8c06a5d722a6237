/*
 * A theme service whose dark-mode toggle does nothing and whose DarkMode config is backed by an
 * EmptyRepo.
 */
namespace Obbevo.Application.Services;

using Obbevo.Application.Contracts;
using Obbevo.Application.Services.Config;
using Obbevo.Domain;
using System.Threading.Tasks;

public class EmptyThemeService : IThemeService
{
    public Task ToggleDarkMode() => Tasks.None;
    public DarkModeConfig DarkMode { get; } = new(new EmptyRepo());
}
