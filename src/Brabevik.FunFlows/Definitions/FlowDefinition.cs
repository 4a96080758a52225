/*
 * A stored flow definition: Id, Name, serialized body, an optional lookup Code, and its creation
 * time.
 */
namespace Brabevik.FunFlows.Definitions;

public class FlowDefinition
{
    public string Id { get; set; } = default!;
    public string? Code { get; set; }
    public string Name { get; set; } = default!;
    public string Serialized { get; set; } = default!;
    public DateTime CreatedAt { get; set; }
}
