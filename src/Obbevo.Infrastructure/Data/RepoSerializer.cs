/*
 * Reads and writes RepoData as indented JSON in a file, by default repo.json under the application
 * directory. Loading returns null for a missing file and otherwise relies on Effect.Try with a
 * null fallback. Saving reports success as a bool.
 */
using System.Text.Json;
using Obbevo.Application;

namespace Obbevo.Infrastructure.Data;

public class RepoSerializer : IRepoSerializer
{
    private readonly JsonSerializerOptions _jsonOpts = new()
    {
        WriteIndented = true,
    };

    public static string FilePath => $"{Env.AppDir}/repo.json";

    public async Task<RepoData?> LoadAsync(string filePath)
    {
        // A missing file yields null before any read is attempted.
        if (!File.Exists(filePath)) return null;

        return await Effect.Try(async () => JsonSerializer.Deserialize<RepoData>(await File.ReadAllTextAsync(filePath)), (RepoData?)null);
    }

    public async Task<bool> SaveAsync(RepoData data, string filePath)
    {
        // Null data short-circuits to false, so nothing is serialized or written.
        return data is not null &&
               await Effect.Try(async () =>
               {
                   var json = JsonSerializer.Serialize(data, _jsonOpts);
                   // Creates the parent folder first so the first save into a new application
                   // directory can write the file.
                   Directory.CreateDirectory(Path.GetDirectoryName(filePath) ?? string.Empty);
                   await File.WriteAllTextAsync(filePath, json);
               });
    }
}
