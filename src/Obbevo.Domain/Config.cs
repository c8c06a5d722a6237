/*
 * Stores a setting as text with a type tag: From records the value's runtime type, and Map parses
 * the text back according to that tag.
 */
namespace Obbevo.Domain;
// Holds a config entry with ID, value, and type
public record Config(string Id, string Value, string Type)
{
    /// <summary>
    /// Provides a type-aware way to create Config instances from strings
    /// </summary>
    /// <param name="name">ID of key</param>
    /// <param name="value">Value of key</param>
    public static Config From<T>(string name, T value) => new Config(name, value.ToString() ?? "", GetTypeName(value));

    /// <summary>
    /// Unlisted types get the string tag, so Map later returns their text unparsed.
    /// </summary>
    private static string GetTypeName(object value) => value switch
    {
        bool => "bool",
        int => "int",
        long => "long",
        float => "float",
        double => "double",
        decimal => "decimal",
        DateTime => "datetime",
        string => "string",
        _ => "string",
    };

    /// <summary>
    /// Parsing uses the current culture and throws on text that does not fit the tag; T must match
    /// the parsed type or the cast fails.
    /// </summary>
    public T Map<T>() => (T)(Type switch
    {
        "bool" => (object)bool.Parse(Value),
        "int" => (object)int.Parse(Value),
        "long" => (object)long.Parse(Value),
        "float" => (object)float.Parse(Value),
        "double" => (object)double.Parse(Value),
        "decimal" => (object)decimal.Parse(Value),
        "datetime" => (object)DateTime.Parse(Value),
        "string" => Value,
        _ => Value,
    });

    public static string GetKey(Config p) => p.Id;
}
