/*
 * Implements IFlowDefinitionRepo over Set<FlowDefinition> of whatever DbContext is injected. Reads
 * go straight to the context; AddDefinitionAsync and DeleteByIdAsync each call SaveChangesAsync
 * immediately, so every write is saved on its own.
 */
using System.Linq.Expressions;

using Brabevik.FunFlows.Definitions;

using Microsoft.EntityFrameworkCore;

namespace Brabevik.FunFlows.Storages;

internal class EFCoreDefinitionRepo<TDbContext> : IFlowDefinitionRepo where TDbContext : DbContext
{
    private readonly TDbContext _dbContext;

    public EFCoreDefinitionRepo(TDbContext dbContext)
    {
        this._dbContext = dbContext;
    }

    public virtual async Task<FlowDefinition?> GetByIdAsync(string id)
    {
        // FindAsync looks up by primary key and returns an already tracked entity without a
        // database query when one is present.
        return await _dbContext.Set<FlowDefinition>().FindAsync(id);
    }

    public virtual async Task<FlowDefinition?> GetByCodeAsync(string code)
    {
        return await _dbContext.Set<FlowDefinition>().FirstOrDefaultAsync(x => x.Code == code);
    }

    public virtual async Task<IList<FlowDefinition>> GetDefinitionsAsync(Expression<Func<FlowDefinition, bool>> predicate, int skip, int take)
    {
        // Sorted newest first before Skip/Take; for example, skip 20 and take 10 yields the 21st
        // to 30th most recent matches.
        return await _dbContext.Set<FlowDefinition>().Where(predicate).OrderByDescending(i => i.CreatedAt).Skip(skip).Take(take).ToListAsync();
    }

    public virtual async Task AddDefinitionAsync(FlowDefinition definition)
    {
        this._dbContext.Set<FlowDefinition>().Add(definition);
        await this._dbContext.SaveChangesAsync();
    }

    public async Task<bool> DeleteByIdAsync(string id)
    {
        var entity = await this._dbContext.Set<FlowDefinition>().FirstOrDefaultAsync(x => x.Id == id);
        // A missing id reports false instead of throwing.
        if (entity == null)
        {
            return false;
        }

        this._dbContext.Remove(entity);
        await this._dbContext.SaveChangesAsync();

        return true;
    }
}
