/*
 * Boolean setting stored under key "IsAutoUpdateEnabled" through the given repo, defaulting to
 * true.
 */
using Obbevo.Application.Contracts;

namespace Obbevo.Application.Services.Config;

public class AutoUpdateConfig(IRepo repo) : Config<bool>("IsAutoUpdateEnabled", defaultValue: true, repo)
{
}
