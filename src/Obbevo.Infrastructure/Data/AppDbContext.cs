using Microsoft.EntityFrameworkCore;
using Obbevo.Application.Contracts;
using Obbevo.Domain;

namespace Obbevo.Infrastructure.Data;

/// <summary>
/// The SQLite database at the given path, through the compiled model in Infrastructure.Data.Optimized.
/// </summary>
public class AppDbContext(string dbPath) : DbContext, IAppDbContext
{
    /// <summary>
    /// Set once Db has created the schema; until then MetaRepo reads from the repo.json snapshot.
    /// </summary>
    public static bool IsReady { get; set; }

    public DbSet<Browser> Browser { get; set; } = null!;
    public DbSet<LicenseData> License { get; set; } = null!;
    public DbSet<Rule> Rule { get; set; } = null!;
    public DbSet<Profile> Profile { get; set; } = null!;
    public DbSet<Config> Config { get; set; } = null!;

    public Task SaveAsync() => SaveChangesAsync();

    public Task SaveAsync(CancellationToken ct) => SaveChangesAsync(ct);

    protected override void OnConfiguring(DbContextOptionsBuilder options) =>
        options
            .UseSqlite($"Data Source={dbPath}")
            .UseModel(global::Infrastructure.Data.Optimized.AppDbContextModel.Instance);

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Browser>().HasIndex(b => b.Id).IsUnique();
        modelBuilder.Entity<Browser>().Property(b => b.Type).HasConversion<string>();
        modelBuilder.Entity<Rule>().Property(r => r.Type).HasConversion<string>();
        modelBuilder.Entity<Profile>().HasOne(p => p.Browser).WithMany();
        modelBuilder.Entity<Rule>().HasOne(r => r.Browser).WithMany();
    }
}

/// <summary>
/// The same sets in an in-memory database of the given name, built from OnModelCreating.
/// </summary>
public class InMemoryDbContext(string dbName) : AppDbContext(dbName)
{
    protected override void OnConfiguring(DbContextOptionsBuilder options) =>
        options.UseInMemoryDatabase(dbName);
}
