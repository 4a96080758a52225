/*
 * Two string-to-string map types, each with its own JSON converter.
 */
namespace Brabevik.FunFlows.Flows.Machine;

public class BindInputCmds : Dictionary<string, string>
{
}

public class BindOutputCmds : Dictionary<string, string>
{
}
