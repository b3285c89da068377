/*
 * Holds an enumeration parameter's allowed values and the id of the chosen value, which the
 * enumeration view model writes whenever its option changes. Clone copies the values into a new
 * list holding the same value objects and always sets the type to Enumeration.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.PluginParameters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class EnumerationParameter : ParameterBase, ICloneable
    {
        public IList<EnumerationValue> EnumerationValues { get; set; }

        public string SelectedValue { get; set; }

        public object Clone()
        {
            return new EnumerationParameter
            {
                ParameterId = this.ParameterId,
                ParameterType = ParameterType.Enumeration,
                DefaultValue = this.DefaultValue,
                DisplayName = this.DisplayName,
                EnumerationValues = this.EnumerationValues.ToList(),
                SelectedValue = this.SelectedValue,
            };
        }
    }
}
