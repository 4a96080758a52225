/*
 * Storage contract for flow instances: lookup by Id or Code, filtered paging, add, update, delete
 * by Id with a success flag, and delete of a whole tree by RootId.
 */
using System.Linq.Expressions;

namespace Brabevik.FunFlows.Flows;

public interface IFlowInstanceRepo
{
    Task<FlowInstance?> GetByIdAsync(string id);
    Task<FlowInstance?> GetByCodeAsync(string code);
    Task<IList<FlowInstance>> GetInstancesAsync(Expression<Func<FlowInstance, bool>> predicate, int skip, int count);
    Task AddInstanceAsync(FlowInstance entity);
    Task UpdateInstanceAsync(FlowInstance entity);
    Task<bool> DeleteByIdAsync(string id);
    Task DeleteByRootIdAsync(string rootId);
}
