/*
 * Pairs a file path with its raw bytes; None has an empty path and array.
 */
namespace Obbevo.Domain;
/// <summary>
/// FileData represents a file the user picked, such as a licence file to import.
/// </summary>
public record FileData(string Path, byte[] Data)
{
    public static FileData None => new FileData(string.Empty, []);
}
