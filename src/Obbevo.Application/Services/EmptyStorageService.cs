/*
 * A no-op file store: reading yields FileData.None, and writing discards the file name and bytes
 * without storing them.
 */
namespace Obbevo.Application.Services;


using Obbevo.Application.Contracts;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;
using Obbevo.Domain.Extensions;
using System.Threading.Tasks;

public class EmptyStorageService
    : IReadsFile
    , IWritesFile
    , IEmptyPattern
{
    public Task<FileData> ReadFileAsync()
        => FileData.None.AsTask();

    public Task WriteAsync(string fileName, byte[] file)
        => Tasks.None;
}
