/*
 * Wraps a browser identifier string; None and a null value both print as empty.
 */
namespace Obbevo.Domain;
public record BrowserId(string Value)
{
    public static BrowserId None => new BrowserId("");

    public static BrowserId From(string value) => new BrowserId(value);

    public override string ToString() => Value ?? "";
}
