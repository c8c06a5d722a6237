/*
 * Contract for a repository held in memory that can report readiness.
 */
using Obbevo.Application.Contracts;

namespace Obbevo.Infrastructure.Data;

public interface IInMemoryRepo : IRepo
{
    Task<bool> GetIsReady();
    void SetIsReady(RepoData value);
}
