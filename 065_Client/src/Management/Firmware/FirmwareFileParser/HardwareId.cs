/*
 * Hardware identifier compared case-insensitively by uppercasing the text once at construction, so
 * equality, hashing and ToString all use that form.
 */
using System;

namespace Client.Management.Firmware.FirmwareFileParser
{
    public class HardwareId : IEquatable<HardwareId>
    {
        private readonly string hardwareId;

        public HardwareId(string hardwareId)
        {
            this.hardwareId = hardwareId.ToUpperInvariant();
        }

        public static bool operator ==(HardwareId first, HardwareId second)
        {
            // Makes two nulls equal; a null against a non-null is unequal.
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            return first.Equals(second);
        }

        public static bool operator !=(HardwareId first, HardwareId second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Returns the part before the first dot, e.g. "abc.2" gives ABC; without a dot it returns
        /// an equal copy.
        /// </summary>
        public HardwareId GetPrimary()
        {
            var firstDotIndex = hardwareId.IndexOf('.');
            return new HardwareId(firstDotIndex == -1 ? hardwareId : hardwareId.Substring(0, firstDotIndex));
        }

        public override int GetHashCode()
        {
            return hardwareId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HardwareId);
        }

        public override string ToString()
        {
            return hardwareId;
        }

        public bool Equals(HardwareId other)
        {
            // The overloaded != returns false for a null other without calling Equals again.
            return (other != null) && (other.hardwareId == hardwareId);
        }
    }
}
