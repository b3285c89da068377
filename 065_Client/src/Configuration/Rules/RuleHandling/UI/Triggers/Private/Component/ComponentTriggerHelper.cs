using Client.Common.Cache.ComponentTriggers.Data;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Component.Parameters;
using System.Linq;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Component
{
    internal static class ComponentTriggerHelper
    {
        /// <summary>
        /// Converts a <see cref="ComponentTriggerRangeParameter"/> to a <see cref="RangeParameter"/>
        /// </summary>
        /// <param name="rangeParam">The range parameter to convert</param>
        /// <param name="defaultValue">The default value to use. Can be null.</param>
        /// <returns>A new <see cref="RangeParameter"/></returns>
        public static RangeParameter ConvertToRangeParameter(ComponentTriggerRangeParameter rangeParam, string? defaultValue)
        {
            // A missing bound becomes the int limit, so a parameter with no Min or Max can take
            // any int on that side.
            return new RangeParameter()
            {
                ParameterId = rangeParam.Id,
                DisplayName = rangeParam.Name,
                Minimum = rangeParam.Min ?? int.MinValue,
                Maximum = rangeParam.Max ?? int.MaxValue,
                DefaultValue = defaultValue
            };
        }

        /// <summary>
        /// Converts a <see cref="ComponentTriggerEnumerationParameter"/> to a <see cref="EnumerationParameter"/>
        /// </summary>
        /// <param name="enumParam">The enumeration parameter to convert</param>
        /// <param name="defaultValue">The default value to use. Can be null.</param>
        /// <returns>A new <see cref="EnumerationParameter"/></returns>
        public static EnumerationParameter ConvertToEnumerationParameter(ComponentTriggerEnumerationParameter enumParam, string? defaultValue)
        {
            // Each option is mapped by Id and Name only, keeping the order of Options.
            var enumValues = enumParam.Options.Convert(ConvertToEnumerationValue);

            return new EnumerationParameter()
            {
                ParameterId = enumParam.Id,
                DisplayName = enumParam.Name,
                EnumerationValues = enumValues.ToList(),
                DefaultValue = defaultValue
            };
        }

        /// <summary>
        /// Option Id becomes the value stored in the rule; Name is what the user sees.
        /// </summary>
        private static EnumerationValue ConvertToEnumerationValue(ComponentTriggerEnumOption option)
        {
            return new EnumerationValue(option.Id, option.Name);
        }
    }
}
