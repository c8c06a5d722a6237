/*
 * Entity Framework Core context shape: one DbSet per stored entity type, plus SaveAsync with and
 * without a CancellationToken.
 */
using Obbevo.Domain;
using Microsoft.EntityFrameworkCore;

namespace Obbevo.Application.Contracts;

public interface IAppDbContext
{
    DbSet<Browser> Browser { get; }
    DbSet<LicenseData> License { get; }
    DbSet<Rule> Rule { get; }
    DbSet<Profile> Profile { get; }
    DbSet<Config> Config { get; set; }

    Task SaveAsync();
    Task SaveAsync(CancellationToken ct);
}
