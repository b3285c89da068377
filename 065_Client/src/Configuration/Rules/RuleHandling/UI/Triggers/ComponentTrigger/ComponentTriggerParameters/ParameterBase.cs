/*
 * Fields shared by parameter models. DefaultValue is text: a number for range parameters and an
 * option id for enumeration parameters.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters
{
    public abstract class ParameterBase
    {
        public string ParameterId { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// String of default value.
        /// </summary>
        public string DefaultValue { get; set; }

        public ParameterType ParameterType { get; set; }
    }
}
