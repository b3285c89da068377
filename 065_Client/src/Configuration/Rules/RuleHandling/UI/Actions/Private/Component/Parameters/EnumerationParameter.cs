/*
 * Parameter model for a choice among fixed options, holding the options and the chosen option id.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class EnumerationParameter : ParameterBase, ICloneable
    {
        public IList<EnumerationValue> EnumerationValues { get; set; }

        public string SelectedValue { get; set; }

        /// <summary>
        /// The copy gets a new list holding the same EnumerationValue objects, and its
        /// ParameterType is always set to Enumeration.
        /// </summary>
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
