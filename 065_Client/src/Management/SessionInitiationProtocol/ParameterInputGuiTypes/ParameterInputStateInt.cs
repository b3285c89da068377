/*
 * Input states for string and integer parameters. The string state fixes a maximum length, and the
 * integer states fix a minimum and maximum; these limits are set once in the constructor, while
 * the values for all devices stay writable. The panels pass these limits on to their editors and
 * labels.
 */
namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public class ParameterInputStateString : ParameterInputState
    {
        public ParameterInputStateString(string initialValueForAll, int maxLength)
        {
            ValueForAll = initialValueForAll;

            MaxLength = maxLength;
        }

        /// <summary>
        /// The string and password panels apply this as their editor's MaxLength.
        /// </summary>
        public int MaxLength { get; }

        public string ValueForAll { get; set; }
    }

    public class ParameterInputStateInt : ParameterInputState
    {
        public ParameterInputStateInt(int initialValueForAll, int minValue, int maxValue)
        {
            ValueForAll = initialValueForAll;
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public int ValueForAll { get; set; }

        /// <summary>
        /// The integer panel reads these limits for its editor's range check and for the range
        /// label.
        /// </summary>
        public int MinValue { get; }

        public int MaxValue { get; }
    }

    public class ParameterInputStateIntAndCheckBox : ParameterInputState
    {
        public ParameterInputStateIntAndCheckBox(int initialIntValueForAllInt, bool initialIntValueForAllIntCheckboxChecked, int minValue, int maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            ValueForAllInt = initialIntValueForAllInt;
            ValueForAllCheckboxChecked = initialIntValueForAllIntCheckboxChecked;
        }

        public int ValueForAllInt { get; set; }

        public bool ValueForAllCheckboxChecked { get; set; }

        public int MinValue { get; }

        public int MaxValue { get; }
    }
}
