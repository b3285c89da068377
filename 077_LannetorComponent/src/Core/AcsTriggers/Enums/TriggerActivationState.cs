/*
 * Activation state applied when firing trigger instances; values are implicit from 0, so Active is
 * the default.
 */
namespace Lannetor.Component.Core.AcsTriggers.Enums;

public enum TriggerActivationState
{
    Active,
    Inactive,
    Pulse
}
