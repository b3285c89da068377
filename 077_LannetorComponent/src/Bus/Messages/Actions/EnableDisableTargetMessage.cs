/*
 * Carries a target and a state, both required strings set at creation; ToString prints both.
 */
namespace Lannetor.Component.Bus.Messages.Actions;

public class EnableDisableTargetMessage
{
    public required string Target { get; set; }
    public required string State { get; set; }

    public override string ToString()
    {
        return $"Target: {Target}, State: {State}";
    }
}
