/*
 * Holds the service collection that extensions like AddFunFlowEFCoreStorage register into.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Brabevik.FunFlows;

public class FunFlowOptionBuilder
{
    public FunFlowOptionBuilder(IServiceCollection services)
    {
        this.Services = services;
    }

    public IServiceCollection Services { get; }
}
