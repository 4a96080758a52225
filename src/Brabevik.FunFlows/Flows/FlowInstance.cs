/*
 * A flow instance, linked into a tree by ParentId, ParentStepId and RootId; RowVersion is a
 * concurrency check, so an update made from an outdated copy fails.
 */
using System.ComponentModel.DataAnnotations;

namespace Brabevik.FunFlows.Flows;

public class FlowInstance
{
    public const int IdMaxLength = 64;

    public string Id { get; set; } = default!;
    public string? Code { get; set; }
    public string? ParentId { get; set; }
    public string? ParentStepId { get; set; }
    public string? RootId { get; set; }

    [ConcurrencyCheck]
    public Guid RowVersion { get; set; }
}
