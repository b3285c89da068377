/*
 * Models a parameter whose value is picked from a list of options, each pairing a Name with a
 * display NiceName, and lets it be cloned.
 */
using System;
using System.Collections.Generic;
using ParameterType = Client.Views.OnScreenControl.ParameterType;

namespace Client.LiveView.OnScreenControl
{
    public class MultiOptionValue
    {
        public MultiOptionValue(string name, string niceName)
        {
            Name = name;
            NiceName = niceName;
        }

        public string Name { get; set; }

        public string NiceName { get; set; }
    }

    public class MultiOptionParameter : ParameterBase, ICloneable
    {
        public IList<MultiOptionValue> Values { get; set; }

        public string SelectedValue { get; set; }

        /// <summary>
        /// Returns a new object with the same field values, but Values still refers to the same
        /// list, so adding or editing options through the clone affects the original. ParameterType
        /// is always set to MultiOption instead of being copied.
        /// </summary>
        public object Clone()
        {
            return new MultiOptionParameter()
            {
                ParameterName = this.ParameterName,
                ParameterType = ParameterType.MultiOption,
                DefaultValue = this.DefaultValue,
                JsonKey = this.JsonKey,
                JsonValue = this.JsonValue,
                JsonVariableFormat = this.JsonVariableFormat,
                NiceName = this.NiceName,
                Values = this.Values,
                SelectedValue = this.SelectedValue
            };
        }
    }
}
