/*
 * Holds a parameter's full name and value. Equality, like ordering, looks at the name alone, so a
 * device's old value and an applied new value for the same name compare equal.
 */
using System;

namespace Client.Management.DeviceConfigurationTelemetry.Private
{
    internal class DeviceParameter : ComparableExtra<DeviceParameter>
    {
        public DeviceParameter(string fullName, string value)
        {
            FullName = fullName;
            Value = value;
        }

        public string FullName { get; }

        public string Value { get; }

        protected override IComparable[] GetCompareElements()
        {
            // Only the name is used for sorting, not the value
            return new IComparable[]{ FullName };
        }
    }
}
