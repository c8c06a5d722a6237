using Microsoft.EntityFrameworkCore;
using System;

namespace Obbevo.Infrastructure.Data
{
    /// <summary>
    /// 持久化数据库上下文工厂 - 支持多实例
    /// </summary>
    public partial class DbContextFactory : IDbContextFactory<AppDbContext>
    {

        public DbContextFactory(string dbPath)
        {
            _dbpath = dbPath;

        }

        public AppDbContext CreateDbContext()
        {
            return new AppDbContext(_dbpath);
        }
    }

    /// <summary>
    /// 内存数据库上下文工厂 - 确保每个实例独立
    /// </summary>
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
}
