// Stands in for StdUnit.Zero, which no registry serves: only what the FunFlows storage calls.
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

using StdUnit.Zero.Core;

namespace StdUnit.Zero.DAL;

public static class ZeroDalExtensions
{
    public static IServiceCollection AddZeroDal<TDbContext, THostPreRun>(this IServiceCollection services, Action<DbContextOptionsBuilder> buildOpts)
        where TDbContext : DbContext where THostPreRun : class, IHostPreRun
    {
        services.AddDbContext<TDbContext>(buildOpts);
        services.AddSingleton<IHostPreRun, THostPreRun>();
        return services;
    }

    public static IServiceCollection AddDbContextOnModelCreating<TDbContext, TEntity, TConfiguration>(this IServiceCollection services, int priority)
        where TDbContext : DbContext where TEntity : class where TConfiguration : IEntityTypeConfiguration<TEntity>, new()
    {
        return services.AddSingleton(new DbContextOnModelCreatingConfigurer
        {
            TargetDbContext = typeof(TDbContext),
            Priority = priority,
            Action = modelBuilder => modelBuilder.ApplyConfiguration(new TConfiguration()),
        });
    }
}
