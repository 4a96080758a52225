/*
 * Shows the EF Core storage working on a SQLite file. It registers the services and runs the host
 * pre-runs. It then adds and queries flow definitions, and builds, updates and deletes a
 * two-instance flow tree, printing each result. The pre-runs run before any repository is used,
 * the same order the tests keep.
 */
using Brabevik.FunFlows;
using Brabevik.FunFlows.Definitions;
using Brabevik.FunFlows.Flows;
using Brabevik.FunFlows.Storages;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

using StdUnit.Zero.Core;

// The caller's part: register the storage on a SQLite file in the working folder.
var services = new ServiceCollection();
new FunFlowOptionBuilder(services).AddFunFlowEFCoreStorage("Sqlite", o => o.UseSqlite("Data Source=funflows.db"));
using var provider = services.BuildServiceProvider();

// The host's part: run every pre-run in Priority order.
foreach (var preRun in provider.GetServices<IHostPreRun>().OrderBy(p => p.Priority))
{
    await preRun.DoAsync(provider);
}

// The services come from a scope because AddDbContext registers the DbContext as scoped.
using var scope = provider.CreateScope();
var definitions = scope.ServiceProvider.GetRequiredService<IFlowDefinitionRepo>();
var instances = scope.ServiceProvider.GetRequiredService<IFlowInstanceRepo>();
// Eight hex characters of a new Guid tag this run's codes, so rows left in funflows.db by earlier
// runs neither clash with them nor match the EndsWith filter below.
var run = Guid.NewGuid().ToString("N")[..8];

await definitions.AddDefinitionAsync(new FlowDefinition { Id = Guid.NewGuid().ToString(), Code = $"order-{run}", Name = "Order", Serialized = "{}", CreatedAt = DateTime.UtcNow });
// Refund is created a second later, so it lists before Order when sorted newest first.
await definitions.AddDefinitionAsync(new FlowDefinition { Id = Guid.NewGuid().ToString(), Code = $"refund-{run}", Name = "Refund", Serialized = "{}", CreatedAt = DateTime.UtcNow.AddSeconds(1) });
var found = await definitions.GetByCodeAsync($"order-{run}");
Console.WriteLine($"Definition by code order-{run}: {found?.Name} ({found?.Id})");
var page = await definitions.GetDefinitionsAsync(d => d.Code!.EndsWith(run), 0, 10);
Console.WriteLine($"Definitions of this run, newest first: {string.Join(", ", page.Select(d => d.Name))}");

var root = new FlowInstance { Id = Guid.NewGuid().ToString(), Code = $"order-{run}" };
// The root's RootId points to itself, so the tree query and DeleteByRootIdAsync take in the root
// as well as the child, and the last line prints 0.
root.RootId = root.Id;
await instances.AddInstanceAsync(root);
await instances.AddInstanceAsync(new FlowInstance { Id = Guid.NewGuid().ToString(), ParentId = root.Id, ParentStepId = "pay", RootId = root.Id });
// Read before the update, which gives the stored row a new RowVersion.
var oldRowVersion = root.RowVersion;
await instances.UpdateInstanceAsync(root);
Console.WriteLine($"Root updated, RowVersion {oldRowVersion} -> {root.RowVersion}");
var tree = await instances.GetInstancesAsync(i => i.RootId == root.Id, 0, 10);
Console.WriteLine($"Instances with RootId {root.Id}: {tree.Count} (ids {string.Join(", ", tree.Select(i => i.Id))})");
await instances.DeleteByRootIdAsync(root.Id);
Console.WriteLine($"Instances left after DeleteByRootIdAsync: {(await instances.GetInstancesAsync(i => i.RootId == root.Id, 0, 10)).Count}");
