/*
 * Implements IFlowInstanceRepo over Set<FlowInstance> of the injected DbContext. Each write calls
 * SaveChangesAsync right away, and deletes by id or by RootId first load the entities, then remove
 * them.
 */
using System.Linq.Expressions;

using Brabevik.FunFlows.Flows;

using Microsoft.EntityFrameworkCore;

namespace Brabevik.FunFlows.Storages;

internal class EFCoreFlowInstanceRepo<TDbContext> : IFlowInstanceRepo where TDbContext : DbContext
{
    private readonly TDbContext _dbContext;

    public EFCoreFlowInstanceRepo(TDbContext dbContext)
    {
        this._dbContext = dbContext;
    }

    public virtual async Task<FlowInstance?> GetByIdAsync(string id)
    {
        return await this._dbContext.Set<FlowInstance>().FindAsync(id);
    }

    public async Task<FlowInstance?> GetByCodeAsync(string code)
    {
        return await _dbContext.Set<FlowInstance>().FirstOrDefaultAsync(x => x.Code == code);

    }

    public virtual Task<IList<FlowInstance>> GetInstancesAsync(Expression<Func<FlowInstance, bool>> predicate, int skip, int count)
    {
        // Runs the query synchronously and wraps the list in a completed task; with no OrderBy,
        // which rows a given skip and count return is left to the database.
        return Task.FromResult<IList<FlowInstance>>(this._dbContext.Set<FlowInstance>().Where(predicate).Skip(skip).Take(count).ToList());
    }

    public virtual async Task AddInstanceAsync(FlowInstance entity)
    {
        this._dbContext.Set<FlowInstance>().Add(entity);
        await this._dbContext.SaveChangesAsync();
    }

    public virtual async Task UpdateInstanceAsync(FlowInstance entity)
    {
        this._dbContext.Update(entity);
        // Update marks the entity modified, so the Guid assigned afterwards is saved with it and
        // every update stores a new RowVersion.
        entity.RowVersion = Guid.NewGuid();
        await this._dbContext.SaveChangesAsync();
    }

    public virtual async Task<bool> DeleteByIdAsync(string id)
    {
        var entity = await this._dbContext.Set<FlowInstance>().FindAsync(id);
        if (entity == null)
        {
            return false;
        }
        this._dbContext.Remove(entity);
        await this._dbContext.SaveChangesAsync();
        return true;
    }

    public virtual async Task DeleteByRootIdAsync(string rootId)
    {
        // Removes all instances whose RootId matches in one SaveChanges; no match deletes nothing.
        var instances = await this._dbContext.Set<FlowInstance>().Where(i => i.RootId == rootId).ToListAsync();
        this._dbContext.RemoveRange(instances);
        await this._dbContext.SaveChangesAsync();
    }
}
