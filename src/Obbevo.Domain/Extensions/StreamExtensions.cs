/*
 * Reads streams and embedded resources into bytes or text. ExtractFileAsync builds on
 * ExtractFileStream and turns its null result into a FileNotFoundException that names the
 * assembly.
 */
using System.Reflection;

namespace Obbevo.Domain.Extensions;

public static class StreamExtensions
{
  public static async Task<byte[]> GetBytesAsync(this Stream stream)
  {
    using var memory = new MemoryStream();
    await stream.CopyToAsync(memory);
    return memory.ToArray();
  }

  /// <summary>
  /// Opens the embedded resource whose name ends with the file name, or null when there is none.
  /// </summary>
  public static Stream? ExtractFileStream(this Assembly assembly, string fileName)
  {
    // The first manifest name that equals the file name, or ends in "." plus it, wins. For
    // "repo.json", a resource named "Obbevo.Data.repo.json" matches.
    var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n == fileName || n.EndsWith("." + fileName));
    return name is null ? null : assembly.GetManifestResourceStream(name);
  }

  public static async Task<string> ExtractFileAsync(this Assembly assembly, string fileName)
  {
    await using var stream = assembly.ExtractFileStream(fileName)
                             ?? throw new FileNotFoundException($"No embedded resource {fileName} in {assembly.GetName().Name}");
    using var reader = new StreamReader(stream);
    return await reader.ReadToEndAsync();
  }
}
