/*
 * Storage contract for flow definitions: lookup by Id or Code, filtered paging, adding, and
 * deletion that reports whether a row went.
 */
using System.Linq.Expressions;

namespace Brabevik.FunFlows.Definitions;

public interface IFlowDefinitionRepo
{
    Task<FlowDefinition?> GetByIdAsync(string id);
    Task<FlowDefinition?> GetByCodeAsync(string code);
    Task<IList<FlowDefinition>> GetDefinitionsAsync(Expression<Func<FlowDefinition, bool>> predicate, int skip, int take);
    Task AddDefinitionAsync(FlowDefinition definition);
    Task<bool> DeleteByIdAsync(string id);
}
