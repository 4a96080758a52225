// Stands in for StdUnit.Zero, which no registry serves: only what the FunFlows storage calls.
using Microsoft.EntityFrameworkCore;

namespace StdUnit.Zero.DAL;

public class DbContextOnModelCreatingConfigurer
{
    public Type TargetDbContext { get; set; } = default!;
    public int Priority { get; set; }
    public Action<ModelBuilder>? Action { get; set; }
}
