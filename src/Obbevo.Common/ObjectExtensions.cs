/*
 * Serializes objects to indented JSON and back through one shared options instance that writes
 * enums as names; serialized output has carriage returns removed.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Obbevo.Common;

public static class ObjectExtensions
{
    private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
    {
        Converters = { new JsonStringEnumConverter() },
        WriteIndented = true,
    };

    public static T? FromJson<T>(string json) =>
        JsonSerializer.Deserialize<T>(json, _options);

    public static string ToJson(this object o) =>
        JsonSerializer.Serialize(o, _options).WithUnixNewlines();
}
