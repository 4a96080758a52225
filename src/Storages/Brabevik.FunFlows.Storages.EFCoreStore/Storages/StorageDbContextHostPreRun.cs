/*
 * Host start-up step that creates the database schema for TDbContext if it does not exist,
 * resolving the context from a fresh scope disposed once EnsureCreatedAsync finishes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

using StdUnit.Zero.Core;

namespace Brabevik.FunFlows.Storages.EFCoreStore.Storages;

internal class StorageDbContextHostPreRun<TDbContext> : IHostPreRun where TDbContext : DbContext
{
    public int Priority => FlowStorageExtensions.DefaultPriority;

    public async Task DoAsync(IServiceProvider sp)
    {
        using var scope = sp.CreateScope();
        await scope.ServiceProvider.GetRequiredService<TDbContext>().Database.EnsureCreatedAsync();
    }
}
