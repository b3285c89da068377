/*
 * Treats two invalid-device view models as equal when their MAC address strings match under
 * invariant-culture comparison, and hashes by MAC address so equal items meet in hash-based
 * collections.
 */
using System;
using System.Collections.Generic;

namespace Client.Management.Common.InvalidDevices
{
    /// <summary>
    ///     Compares two <see cref="InvalidDeviceViewModel" /> instances based on their <see cref="InvalidDeviceViewModel.MacAddress" /> property.
    /// </summary>
    public class InvalidDeviceViewModelComparer : IEqualityComparer<InvalidDeviceViewModel>
    {
        public bool Equals(InvalidDeviceViewModel x, InvalidDeviceViewModel y)
        {
            // A null on either side gives false, so even two nulls are unequal.
            return x != null &&
                   y != null &&
                   x.MacAddress.Equals(y.MacAddress, StringComparison.InvariantCulture);
        }

        public int GetHashCode(InvalidDeviceViewModel obj)
        {
            return obj.MacAddress.GetHashCode();
        }
    }
}
