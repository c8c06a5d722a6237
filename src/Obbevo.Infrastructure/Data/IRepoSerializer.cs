/*
 * Contract for loading and saving repository data as a file.
 */
namespace Obbevo.Infrastructure.Data;

public interface IRepoSerializer
{
    Task<RepoData?> LoadAsync(string filePath);
    Task<bool> SaveAsync(RepoData data, string filePath);
}
