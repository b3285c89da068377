/*
 * Maps a TriggerType to a fixed display string through one extension-method switch, such as
 * triggerType.GetDescription(). Values with no case throw ArgumentException instead of returning a
 * default, so callers must handle that or pass only listed members.
 */
using System;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Can transefer a <c>TriggerType</c> to a <c>string</c>
    /// </summary>
    public static class TriggerTypeDescription
    {
        /// <summary>
        /// Return the description of the <c>TriggerType</c>
        /// </summary>
        /// <param name="triggerType">The trigger type to describe</param>
        public static string GetDescription(this TriggerType triggerType)
        {
            // Most cases return the member name unchanged. The exceptions are the two members
            // ending in "Trigger", whose suffix is dropped.
            switch (triggerType)
            {
                case TriggerType.Undefined:
                    return "Undefined";
                case TriggerType.AlwaysActive:
                    return "AlwaysActive";
                case TriggerType.IO:
                    return "IO";
                case TriggerType.MotionDetection:
                    return "MotionDetection";
                case TriggerType.ManualRecording:
                    return "ManualRecording";
                case TriggerType.System:
                    return "System";
                case TriggerType.External:
                    return "External";
                case TriggerType.Tampering:
                    return "Tampering";
                case TriggerType.CrossLine:
                    return "CrossLine";
                case TriggerType.DeviceEvent:
                    return "DeviceEvent";
                // ManualTrigger gives "Manual", so the string differs from the enum member name.
                case TriggerType.ManualTrigger:
                    return "Manual";
                // AccessControlTrigger gives "AccessControl", the same text ActionTypeDescription
                // returns for the access control action type.
                case TriggerType.AccessControlTrigger:
                    return "AccessControl";
                default:
                    // The message includes the value's ToString, which names the member or shows
                    // its number if unnamed, and "triggerType" as the parameter name.
                    throw new ArgumentException("Unknown trigger type: " + triggerType, "triggerType");
            }
        }
    }
}
