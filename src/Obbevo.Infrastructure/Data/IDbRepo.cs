using Obbevo.Application.Contracts;

namespace Obbevo.Infrastructure.Data;

/// <summary>
/// The repository backed by the database, as opposed to the repo.json snapshot.
/// </summary>
public interface IDbRepo : IRepo;
