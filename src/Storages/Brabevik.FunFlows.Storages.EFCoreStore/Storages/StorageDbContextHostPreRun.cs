using Microsoft.EntityFrameworkCore;

using StdUnit.Zero.Core;

namespace Brabevik.FunFlows.Storages.EFCoreStore.Storages;

internal class StorageDbContextHostPreRun<TDbContext> : IHostPreRun where TDbContext : DbContext
{
    public int Priority => FlowStorageExtensions.DefaultPriority;

    public Task DoAsync(IServiceProvider sp)
    {
        return Task.CompletedTask;
    }
}
