namespace Obbevo.Domain;

/// <summary>
/// Represents a what should be launched with a URL
/// </summary>
/// <param name="Rule">The rule which matched the URL and initiated the event</param>
/// <param name="Browser">The browser determined by the rule</param>
/// <param name="Profile">The profile determined by the rule</param>
public record LaunchMatch(Rule Rule, Browser Browser, Profile Profile);
