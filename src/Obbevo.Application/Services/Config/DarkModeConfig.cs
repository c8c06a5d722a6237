/*
 * A boolean setting stored under the id IsDarkMode that defaults to true.
 */
using Obbevo.Application.Contracts;

namespace Obbevo.Application.Services.Config;

public class DarkModeConfig(IRepo repo) : Config<bool>("IsDarkMode", true, repo);
