/*
 * Reads a file asynchronously and returns it as a FileData value.
 */
using Obbevo.Domain;

namespace Obbevo.Application.Contracts.Roles;

public interface IReadsFile
{
    Task<FileData> ReadFileAsync();
}
