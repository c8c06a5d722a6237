/*
 * Event records that carry what changed, grouped in static classes by subject, and every record
 * implements IEvent. Subscribers are found by the event's own type, so BrowserEvent.Added and
 * RuleEvent.Added are separate events even though they share a short name. Db publishes
 * DbEvent.Mutated after each saved effect.
 */
namespace Obbevo.Domain.Events;

/// <summary>
/// Marks what the event service publishes; subscribers are found by the event's own type.
/// </summary>
public interface IEvent;

public static class BrowserEvent
{
  public record Added(Browser Browser) : IEvent;
  public record Updated(Browser Browser) : IEvent;
  public record Removed(Browser Browser) : IEvent;
}

public static class RuleEvent
{
  public record Added(Rule Rule) : IEvent;
  public record Updated(Rule Rule) : IEvent;
  public record Removed(Rule Rule) : IEvent;
}

public static class ProfileEvent
{
  public record Added(Profile Profile) : IEvent;
  public record Updated(Profile Profile) : IEvent;
  public record Removed(Profile Profile) : IEvent;
}

public static class LaunchMatchEvent
{
  public record Created(LaunchMatch Match) : IEvent;
}

public static class DbEvent
{
  public record Mutated : IEvent;
}

public static class AppEvent
{
  public record Started : IEvent;
  public record Stopped : IEvent;
}
