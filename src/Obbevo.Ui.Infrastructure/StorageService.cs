/*
 * Lets the user pick a file to read, or a place to save one, through an Avalonia storage provider
 * that a subclass supplies. With no provider, or when the user cancels, reading returns
 * FileData.None and writing does nothing. A read takes exactly one file and returns its path text
 * with its bytes.
 */
using Avalonia.Platform.Storage;
using Microsoft.Extensions.Logging;
using Obbevo.Application;
using Obbevo.Application.Contracts.Roles;
using Obbevo.Domain;
using Obbevo.Domain.Extensions;

namespace Obbevo.Ui.Infrastructure;

public abstract class StorageService : IReadsFile, IWritesFile
{
    /// <summary>
    /// Read on each call, so a provider that appears later is picked up; null disables both
    /// operations.
    /// </summary>
    protected abstract IStorageProvider? Provider { get; }

    public async Task<FileData> ReadFileAsync()
    {
        if (Provider is null)
        {
            return FileData.None;
        }

        var files = await Provider.OpenFilePickerAsync(new()
                                                       {
                                                           AllowMultiple = false
                                                       });
        if (files.Count is 0)
        {
            return FileData.None;
        }

        // The name is the file's URI as text, not a bare file name.
        var             name   = $"{files[0].Path}";
        var             data   = await MapBytes(files[0]);
        return new FileData(name, data);
    }

    private static async Task<byte[]> MapBytes(IStorageFile file)
        => await Effect.Try(async () =>
                            {
                                await using var stream = await file.OpenReadAsync();
                                return await stream.GetBytesAsync();
                            }, []);

    public async Task WriteAsync(string fileName, byte[] file)
    {
        if (Provider is null)
        {
            return;
        }

        // The name is only a suggestion; the user may save under another name or place, and the
        // picked file is disposed when the method ends.
        using var saveFile = await Provider.SaveFilePickerAsync(new()
                                                                {
                                                                    SuggestedFileName = fileName
                                                                });

        if (saveFile is null)
        {
            return;
        }

        await using var stream = await saveFile.OpenWriteAsync();
        await stream.WriteAsync(file);
    }
}
