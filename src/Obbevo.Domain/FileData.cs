/*
 * Pairs a file path with its raw bytes; None has an empty path and array.
 */
namespace Obbevo.Domain;
/// <summary>
/// FileData represents a file sent from the background page to the settings page during backup and restore operations.
/// </summary>
public record FileData(string Path, byte[] Data)
{
    public static FileData None => new FileData(string.Empty, []);
}
