/*
 * Writes a byte array asynchronously under the given file name.
 */
namespace Obbevo.Application.Contracts.Roles;

public interface IWritesFile
{
    Task WriteAsync(string fileName, byte[] file);
}
