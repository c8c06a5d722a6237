/*
 * Wraps a browser profile identifier string; None and a null value both print as empty.
 */
namespace Obbevo.Domain;
public record ProfileId(string Value)
{
    public static ProfileId None => new ProfileId("");

    public static ProfileId From(string value) => new ProfileId(value);

    public override string ToString() => Value ?? "";
}
