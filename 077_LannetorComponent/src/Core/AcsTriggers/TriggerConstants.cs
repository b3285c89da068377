/*
 * Holds the fixed identifier string for this component's trigger group.
 */
namespace Lannetor.Component.Core.AcsTriggers
{
    public static class TriggerConstants
    {
        public const string TriggerGroupId = "LanneTorComponentTriggers";
    }
}
