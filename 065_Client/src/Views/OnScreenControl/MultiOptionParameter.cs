using System;
using System.Collections.Generic;

namespace Client.Views.OnScreenControl
{
    public class MultiOptionParameter : ParameterBase, ICloneable
    {
        /// <summary>
        /// Gets or sets the collection of MultiOptionValue items associated with this multi-option parameter.
        /// </summary>
        public IReadOnlyList<MultiOptionValue> Values { get; set; }

        /// <summary>
        /// The name of the selected option
        /// </summary>
        public string SelectedValue { get; set; }

        /// <summary>
        /// Shallow copy: the clone shares the same Values list, but SelectedValue can change on one
        /// copy without affecting the other. ParameterType is always set to MultiOption rather than
        /// copied.
        /// </summary>
        public object Clone() => new MultiOptionParameter
        {
            ParameterName = ParameterName,
            ParameterType = ParameterType.MultiOption,
            DefaultValue = DefaultValue,
            JsonKey = JsonKey,
            JsonValue = JsonValue,
            JsonVariableFormat = JsonVariableFormat,
            NiceName = NiceName,
            Values = Values,
            SelectedValue = SelectedValue
        };
    }

    public class MultiOptionValue
    {
        /// <summary>
        /// Neither argument is checked, so null names are stored as given.
        /// </summary>
        public MultiOptionValue(string name, string niceName)
        {
            Name = name;
            NiceName = niceName;
        }

        public string Name { get; set; }

        public string NiceName { get; set; }
    }
}
