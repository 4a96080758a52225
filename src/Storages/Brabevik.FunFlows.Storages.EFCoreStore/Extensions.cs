/*
 * Registers EF Core flow storage: the DbContext through AddZeroDal with its start-up pre-run, the
 * entity configurations for definitions and instances, and scoped repositories bound to that
 * context type. The non-generic overload uses StorageDbContext.
 */
using Brabevik.FunFlows.Definitions;
using Brabevik.FunFlows.Flows;
using Brabevik.FunFlows.Storages.EFCoreStore;
using Brabevik.FunFlows.Storages.EFCoreStore.Configurations;
using Brabevik.FunFlows.Storages.EFCoreStore.Storages;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

using StdUnit.Zero.DAL;

namespace Brabevik.FunFlows.Storages;

public static class FlowStorageExtensions
{
    /// <summary>
    /// Shared by both model configurations and StorageDbContextHostPreRun.
    /// </summary>
    public const int DefaultPriority = 2000;

    public static FunFlowOptionBuilder AddFunFlowEFCoreStorage<TDbContext>(this FunFlowOptionBuilder builder, string provider, Action<DbContextOptionsBuilder> buildOpts) where TDbContext : DbContext
    {
        // StorageDbContextHostPreRun is passed here; its DoAsync runs EnsureCreatedAsync on this
        // context.
        builder.Services.AddZeroDal<TDbContext, StorageDbContextHostPreRun<TDbContext>>(buildOpts);
        // Both configurations target TDbContext; StorageDbContext applies only configurers whose
        // TargetDbContext is its own type.
        builder.Services.AddDbContextOnModelCreating<TDbContext, FlowDefinition, DefinitionEntityTypeConfiguration>(priority: DefaultPriority);
        builder.Services.AddDbContextOnModelCreating<TDbContext, FlowInstance, InstanceEntityTypeConfiguration>(priority: DefaultPriority);
        builder.Services.AddScoped<IFlowDefinitionRepo, EFCoreDefinitionRepo<TDbContext>>();
        builder.Services.AddScoped<IFlowInstanceRepo, EFCoreFlowInstanceRepo<TDbContext>>();

        return builder;
    }

    public static FunFlowOptionBuilder AddFunFlowEFCoreStorage(this FunFlowOptionBuilder builder, string provider, Action<DbContextOptionsBuilder> buildOpts) => builder.AddFunFlowEFCoreStorage<StorageDbContext>(provider, buildOpts);

}
