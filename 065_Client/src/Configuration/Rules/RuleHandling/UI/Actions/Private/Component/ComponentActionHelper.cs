/*
 * Turns the parameter descriptions received for a component action into the editor's own parameter
 * models. Each converter carries over the id and display name and attaches the starting value
 * chosen by the caller. A further method maps an action group's status to the label text shown
 * with it. The component action view model calls these converters once per parameter while it
 * builds its inputs.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Client.Common.Cache.ComponentActions.Data;
    using Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters;
    using Client.Properties;

    using WindowsClientApi.Services.ComponentActions.Dtos;

    internal static class ComponentActionHelper
    {
        /// <summary>
        /// A missing bound becomes the extreme int value, so Min 0 with no Max gives the range 0 to
        /// 2147483647.
        /// </summary>
        public static RangeParameter ConvertToRangeParameter(ComponentActionRangeParameter rangeParam, string defaultValue)
        {
            return new RangeParameter
            {
                ParameterId = rangeParam.Id,
                DisplayName = rangeParam.Name,
                Minimum = rangeParam.Min ?? int.MinValue,
                Maximum = rangeParam.Max ?? int.MaxValue,
                DefaultValue = defaultValue,
            };
        }

        public static EnumerationParameter ConvertToEnumerationParameter(ComponentActionEnumerationParameter enumParam, string defaultValue)
        {
            // Each option becomes an EnumerationValue with the same id and name through
            // ConvertToEnumerationValue, and the result is then copied into a List for the model.
            IReadOnlyList<EnumerationValue> enumValues = enumParam.Options.Convert(ConvertToEnumerationValue);
            
            return new EnumerationParameter
            {
                ParameterId = enumParam.Id,
                DisplayName = enumParam.Name,
                EnumerationValues = enumValues.ToList(),
                DefaultValue = defaultValue,
            };
        }

        public static TextFieldParameter ConvertToTextFieldParameter(ComponentActionTextFieldParameter textParam, string defaultValue)
        {
            return new TextFieldParameter
            {
                ParameterId = textParam.Id,
                DisplayName = textParam.Name,
                DefaultValue = defaultValue,
            };
        }

        public static string GetComponentActionGroupStatusString(ComponentActionGroupStatus componentActionGroupStatus)
        {
            // Stable keeps the empty string, Experimental takes the Preview resource and Beta the
            // Beta resource; any other value throws ArgumentOutOfRangeException, so a new status
            // needs its own case here.
            string statusString = string.Empty;
            switch (componentActionGroupStatus)
            {
                case ComponentActionGroupStatus.Stable:
                    break;

                case ComponentActionGroupStatus.Experimental:
                    statusString = Resources.Preview;
                    break;

                case ComponentActionGroupStatus.Beta:
                    statusString = Resources.Beta;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(componentActionGroupStatus), componentActionGroupStatus, null);
            }

            return statusString;
        }

        public static TextBoxParameter ConvertToTextBoxParameter(ComponentActionTextBoxParameter textBoxParam, string defaultValue)
        {
            return new TextBoxParameter
            {
                ParameterId = textBoxParam.Id,
                DisplayName = textBoxParam.Name,
                DefaultValue = defaultValue,
            };
        }

        /// <summary>
        /// The starting state goes into SelectedValue, not DefaultValue, which stays null for check
        /// boxes.
        /// </summary>
        public static CheckBoxParameter ConvertToCheckBoxParameter(ComponentActionCheckBoxParameter checkBoxParam, bool defaultValue)
        {
            return new CheckBoxParameter
            {
                ParameterId = checkBoxParam.Id,
                DisplayName = checkBoxParam.Name,
                SelectedValue = defaultValue,
            };
        }

        private static EnumerationValue ConvertToEnumerationValue(ComponentActionEnumOption option)
        {
            return new EnumerationValue(option.Id, option.Name);
        }
    }
}
