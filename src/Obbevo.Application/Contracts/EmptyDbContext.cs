using Obbevo.Domain;

using Microsoft.EntityFrameworkCore;

namespace Obbevo.Application.Contracts;

/// <summary>
/// A database context that stores nothing, with both SaveAsync overloads completing immediately.
/// </summary>
public class EmptyDbContext : IAppDbContext, IEmptyPattern
{
    /// <summary>
    /// These get-only properties are never assigned here, so they read as null.
    /// </summary>
    public DbSet<Browser> Browser { get; }
    public DbSet<LicenseData> License { get; }
    public DbSet<Rule> Rule { get; }
    public DbSet<Profile> Profile { get; }
    public DbSet<Domain.Config> Config { get; set; }

    public Task SaveAsync() => Tasks.None;
    public Task SaveAsync(CancellationToken ct) => Tasks.None;
}
