/*
 * Names a descriptor; FunDescriptorRefConverter writes it as just that string.
 */
namespace Brabevik.FunFlows.Flows.Evaluators;

public class FunDescriptorRef
{
    public string Name { get; set; } = default!;
}
