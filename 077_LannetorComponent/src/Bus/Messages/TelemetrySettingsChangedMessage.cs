/*
 * Carries a single flag, which is false when left unset because that is the bool default.
 */
namespace Lannetor.Component.Bus.Messages;

public class TelemetrySettingsChangedMessage
{
    public bool IsEnabled { get; init; }
}
