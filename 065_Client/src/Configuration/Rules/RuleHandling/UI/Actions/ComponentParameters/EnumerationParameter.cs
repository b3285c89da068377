namespace Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// <para>
    /// This class represents an enumeration parameter
    /// </para>
    /// </summary>
    public class EnumerationParameter : ParameterBase, ICloneable
    {
        /// <summary>
        /// Gets or sets a value that is a selected value.
        /// </summary>
        public string SelectedValue { get; set; }

        /// <summary>
        /// Gets or sets a collection of an enumeration values
        /// </summary>
        public IList<EnumerationValue> EnumerationValues { get; set; }

        /// <inheritdoc />
        public object Clone()
        {
            // The value list is copied into a new list, so adding or removing values on the clone
            // leaves the original alone, though the EnumerationValue items are shared.
            // ParameterType is always set to Enumeration, and a null EnumerationValues makes
            // ToList throw.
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
