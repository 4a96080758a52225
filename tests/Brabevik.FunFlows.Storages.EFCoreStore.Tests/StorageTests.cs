/*
 * Integration tests for the EF Core storage, each on its own in-memory SQLite database. Setup
 * mirrors a host: register the storage, build the provider, then run every IHostPreRun in Priority
 * order. Writes and reads go through repositories from separate scopes, so the checks see what was
 * stored rather than what one context tracks.
 */
using Brabevik.FunFlows.Definitions;
using Brabevik.FunFlows.Flows;

using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

using StdUnit.Zero.Core;

using Xunit;

namespace Brabevik.FunFlows.Storages.EFCoreStore.Tests;

public class StorageTests : IAsyncLifetime
{
    /// <summary>
    /// An in-memory SQLite database lives only while its connection is open. This one connection is
    /// opened first and handed to UseSqlite, so every context shares one database, and disposing
    /// the connection discards it. xUnit builds a new class instance per test, so each test starts
    /// empty.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private ServiceProvider _provider = default!;

    public async Task InitializeAsync()
    {
        this._connection.Open();
        var services = new ServiceCollection();
        new FunFlowOptionBuilder(services).AddFunFlowEFCoreStorage("Sqlite", o => o.UseSqlite(this._connection));
        this._provider = services.BuildServiceProvider();
        foreach (var preRun in this._provider.GetServices<IHostPreRun>().OrderBy(p => p.Priority))
        {
            await preRun.DoAsync(this._provider);
        }
    }

    public Task DisposeAsync()
    {
        this._provider.Dispose();
        this._connection.Dispose();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Each call resolves from a new scope, so repositories from different calls get different
    /// scoped DbContext instances and share no tracked entities.
    /// </summary>
    private T Scoped<T>() where T : notnull => this._provider.CreateScope().ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// The minute sets CreatedAt, which decides the newest-first order checked below; Code is
    /// derived from id so the lookup by code can be checked.
    /// </summary>
    private static FlowDefinition Definition(string id, int minute) =>
        new() { Id = id, Code = "code-" + id, Name = id, Serialized = "{}", CreatedAt = new DateTime(2026, 1, 1, 0, minute, 0) };

    [Fact]
    public async Task Definitions_are_added_found_paged_newest_first_and_deleted()
    {
        var repo = this.Scoped<IFlowDefinitionRepo>();
        // Added out of order (minutes 1, 3, 2) so the order checked below must come from
        // CreatedAt, not from insertion.
        await repo.AddDefinitionAsync(Definition("a", 1));
        await repo.AddDefinitionAsync(Definition("c", 3));
        await repo.AddDefinitionAsync(Definition("b", 2));

        var reader = this.Scoped<IFlowDefinitionRepo>();
        Assert.Equal("code-a", (await reader.GetByIdAsync("a"))?.Code);
        Assert.Equal("b", (await reader.GetByCodeAsync("code-b"))?.Id);
        // With c excluded, newest first leaves b (minute 2), then a (minute 1).
        Assert.Equal(["b", "a"], (await reader.GetDefinitionsAsync(d => d.Id != "c", 0, 10)).Select(d => d.Id));
        // All three newest first are c, b, a; skipping 1 and taking 1 gives b.
        Assert.Equal(["b"], (await reader.GetDefinitionsAsync(d => true, 1, 1)).Select(d => d.Id));
        Assert.True(await reader.DeleteByIdAsync("a"));
        // The row is already gone, so a second delete reports false.
        Assert.False(await reader.DeleteByIdAsync("a"));
    }

    [Fact]
    public async Task A_definition_without_a_name_is_refused()
    {
        var definition = Definition("a", 1);
        definition.Name = null!;
        // The storage refuses a null Name on save, which surfaces as a DbUpdateException.
        await Assert.ThrowsAsync<DbUpdateException>(() => this.Scoped<IFlowDefinitionRepo>().AddDefinitionAsync(definition));
    }

    [Fact]
    public async Task Instances_are_added_found_updated_and_deleted_by_id_and_by_tree()
    {
        var repo = this.Scoped<IFlowInstanceRepo>();
        await repo.AddInstanceAsync(new FlowInstance { Id = "root", Code = "order", RootId = "root" });
        await repo.AddInstanceAsync(new FlowInstance { Id = "child", ParentId = "root", ParentStepId = "pay", RootId = "root" });
        await repo.AddInstanceAsync(new FlowInstance { Id = "other", RootId = "other" });

        var reader = this.Scoped<IFlowInstanceRepo>();
        Assert.Equal("order", (await reader.GetByIdAsync("root"))?.Code);
        Assert.Equal("root", (await reader.GetByCodeAsync("order"))?.Id);
        // Sorted before comparing, so the check does not depend on the order GetInstancesAsync
        // returns; both members of the root tree come back, and other does not.
        Assert.Equal(["child", "root"], (await reader.GetInstancesAsync(i => i.RootId == "root", 0, 10)).Select(i => i.Id).Order());

        var root = (await reader.GetByIdAsync("root"))!;
        var rowVersion = root.RowVersion;
        await reader.UpdateInstanceAsync(root);
        // Read back through a fresh scope, so the changed RowVersion is the stored one.
        Assert.NotEqual(rowVersion, (await this.Scoped<IFlowInstanceRepo>().GetByIdAsync("root"))!.RowVersion);

        var deleter = this.Scoped<IFlowInstanceRepo>();
        await deleter.DeleteByRootIdAsync("root");
        // Root and child share RootId root and go together; other, with its own RootId, stays.
        Assert.Equal(["other"], (await deleter.GetInstancesAsync(i => true, 0, 10)).Select(i => i.Id));
        Assert.True(await deleter.DeleteByIdAsync("other"));
        Assert.False(await deleter.DeleteByIdAsync("other"));
    }

    [Fact]
    public async Task An_update_from_a_copy_with_an_older_row_version_is_refused()
    {
        await this.Scoped<IFlowInstanceRepo>().AddInstanceAsync(new FlowInstance { Id = "root" });
        // stale keeps the RowVersion stored at insert.
        var stale = (await this.Scoped<IFlowInstanceRepo>().GetByIdAsync("root"))!;
        var current = this.Scoped<IFlowInstanceRepo>();
        await current.UpdateInstanceAsync((await current.GetByIdAsync("root"))!);

        // RowVersion is a concurrency check, so this update filters on stale's old value. After
        // the earlier update that value matches no row, and EF Core throws
        // DbUpdateConcurrencyException.
        await Assert.ThrowsAsync<DbUpdateConcurrencyException>(() => this.Scoped<IFlowInstanceRepo>().UpdateInstanceAsync(stale));
    }

    [Fact]
    public void The_model_of_StorageDbContext_carries_both_configurations()
    {
        var model = this.Scoped<StorageDbContext>().Model;
        // Both configurations must reach StorageDbContext's model: one limits Name to 64
        // characters, the other adds an index on ParentId, then ParentStepId.
        Assert.Equal(64, model.FindEntityType(typeof(FlowDefinition))!.FindProperty(nameof(FlowDefinition.Name))!.GetMaxLength());
        Assert.Contains(model.FindEntityType(typeof(FlowInstance))!.GetIndexes(),
            i => i.Properties.Select(p => p.Name).SequenceEqual([nameof(FlowInstance.ParentId), nameof(FlowInstance.ParentStepId)]));
    }
}
