using System;
using Microsoft.EntityFrameworkCore;
using Obbevo.Infrastructure.Data;

namespace Obbevo.Infrastructure.Data;

/// <summary>
/// Factory for AppDbContext instances backed by the database file at a given path
/// </summary>
public class DbContextFactory : IDbContextFactory<AppDbContext>
{
    private readonly string _dbPath;

    public DbContextFactory(string dbPath)
    {
        this._dbPath = dbPath;
    }

    /// <summary>
    /// Creates a new instance of AppDbContext
    /// </summary>
    /// <returns>New AppDbContext instance</returns>
    public AppDbContext CreateDbContext()
    {
        return new AppDbContext(this._dbPath);
    }
}

public class InMemoryDbContextFactory : IDbContextFactory<AppDbContext>
{
    private readonly string _dbName;

    public AppDbContext CreateDbContext()
    {
        return new InMemoryDbContext(this._dbName);
    }

    public InMemoryDbContextFactory()
    {
        this._dbName = $"{Guid.NewGuid()}";
    }
}
