/*
 * Enumeration parameter model: the available options, the option id chosen by the editor, and a
 * clone that copies the option list.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters
{
    using System.Collections.Generic;
    using System.Linq;

    public class EnumerationParameter : ParameterBase, System.ICloneable
    {
        public IList<EnumerationValue> EnumerationValues { get; set; }

        public string SelectedValue { get; set; }

        /// <summary>
        /// Creates a shallow copy of the object, i.e. only dereferences the EnumerationValues property.
        /// </summary>
        public object Clone()
        {
            // The clone always reports ParameterType.Enumeration, whatever the source held, and it
            // throws if EnumerationValues is null because ToList needs a sequence.
            return new EnumerationParameter
            {
                ParameterId = this.ParameterId,
                ParameterType = ParameterType.Enumeration,
                DefaultValue = this.DefaultValue,
                DisplayName = this.DisplayName,
                EnumerationValues = this.EnumerationValues.ToList(),
                SelectedValue = this.SelectedValue
            };
        }
    }
}
