using Microsoft.EntityFrameworkCore;

namespace Obbevo.Infrastructure.Data;

public partial class DbContextFactory : IDbContextFactory<AppDbContext>
{
    public DbContextFactory(string dbPath)
    {
        _dbPath = dbPath;
    }

    public AppDbContext CreateDbContext()
    {
        return new AppDbContext(_dbPath);
    }
}

public partial class InMemoryDbContextFactory : IDbContextFactory<AppDbContext>
{
    public AppDbContext CreateDbContext()
    {
        return new InMemoryDbContext(_dbName);
    }

    public InMemoryDbContextFactory()
    {
        _dbName = $"{Guid.NewGuid()}";
    }
}
