/*
 * DbContext whose model is assembled from configurer callbacks supplied by dependency injection,
 * exposing Definitions and Instances sets.
 */
using Brabevik.FunFlows.Definitions;
using Brabevik.FunFlows.Flows;

using Microsoft.EntityFrameworkCore;

using StdUnit.Zero.DAL;

namespace Brabevik.FunFlows.Storages;

public class StorageDbContext : DbContext
{
    private readonly IEnumerable<DbContextOnModelCreatingConfigurer> _onModelCreatings;

    public StorageDbContext(IEnumerable<DbContextOnModelCreatingConfigurer> onModelCreatings, DbContextOptions<StorageDbContext> options) : base(options)
    {
        // Keeps only configurers aimed at this context, so those registered for other context
        // types are ignored.
        this._onModelCreatings = onModelCreatings.Where(t => t.TargetDbContext == typeof(StorageDbContext));
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Higher Priority runs first, for example 2000 before 1000; null entries or null actions
        // are skipped.
        foreach (var h in this._onModelCreatings.OrderByDescending(h => h.Priority))
        {
            h?.Action?.Invoke(modelBuilder);
        }

        base.OnModelCreating(modelBuilder);
    }

    public DbSet<FlowDefinition> Definitions { get; set; } = default!;
    public DbSet<FlowInstance> Instances { get; set; } = default!;
}
