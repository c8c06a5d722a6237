/*
 * Describes a rule that ties a pattern of some RuleType to an optional browser and profile by
 * their Ids and gives it a Priority. It also supplies ready-made None and catch-all rules.
 */
namespace Obbevo.Domain;

public class Rule
{
  /// <summary>
  /// The lowest int, so no other priority can sort below a catch-all rule.
  /// </summary>
  public const int CatchAllPriority = int.MinValue;

  public Rule()
  {
    Id = 0;
    Priority = 0;
    Pattern = string.Empty;
    Type = RuleType.Url;
    Browser = null!;
  }

  public Rule(int id, int priority, string pattern, RuleType type, string? browserId, string? profileId)
  {
    Id = id;
    Priority = priority;
    Pattern = pattern;
    Type = type;
    BrowserId = browserId;
    ProfileId = profileId;
  }
    
  public int Id { get; init; }
  public int Priority { get; set; }
  public string Pattern { get; set; }
  public RuleType Type { get; set; }
  public Browser? Browser { get; }
  public string? BrowserId { get; set; }
  public string? ProfileId { get; set; }

  /// <summary>
  /// None takes the opposite extreme, int.MaxValue, with an empty pattern and no browser or
  /// profile.
  /// </summary>
  public static Rule None => new(0, int.MaxValue, "", RuleType.Url, null, null);
  public static Rule CatchAll => CatchAllWith(Browser.Unknown);

  /// <summary>
  /// Uses the pattern ".*" for the given browser's Id. Like None, every catch-all rule has Id 0, so
  /// GetKey gives them all the same key.
  /// </summary>
  public static Rule CatchAllWith(Browser browser) => new(0, CatchAllPriority, ".*", RuleType.Url, browser.Id, null);

  public static int GetKey(Rule p) => p.Id;
}
