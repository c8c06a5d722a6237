/*
 * Integer setting stored under key "LaunchCount" through the given repo, defaulting to 1.
 */
using Obbevo.Application.Contracts;

namespace Obbevo.Application.Services.Config;

public class LaunchCountConfig(IRepo repo) : Config<int>("LaunchCount", defaultValue: 1, repo) { }
