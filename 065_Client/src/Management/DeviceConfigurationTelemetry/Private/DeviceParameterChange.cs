/*
 * Records one parameter's old and new values. Its base is ComparableExtra<DeviceParameter>, so it
 * orders by FullName, and its CompareTo accepts DeviceParameter instances and compares them by
 * FullName as well.
 */
using System;

namespace Client.Management.DeviceConfigurationTelemetry.Private
{
    internal class DeviceParameterChange : ComparableExtra<DeviceParameter>
    {
        public DeviceParameterChange(string fullName, string valueOld, string valueNew)
        {
            FullName = fullName;
            ValueOld = valueOld;
            ValueNew = valueNew;
        }

        public string FullName { get; }
        public string ValueOld { get; }
        public string ValueNew { get; }

        protected override IComparable[] GetCompareElements()
        {
            // Only the name is used for sorting, not the value
            return new IComparable[]{ FullName };
        }
    }
}
