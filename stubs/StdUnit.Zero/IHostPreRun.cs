// Stands in for StdUnit.Zero, which no registry serves: only what the FunFlows storage calls.
namespace StdUnit.Zero.Core;

public interface IHostPreRun
{
    int Priority { get; }

    Task DoAsync(IServiceProvider sp);
}
