namespace Telvonex.Firmware.FirmwareInfo
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Class for hardwarw IDs.
    /// </summary>
    public class HardwareId : IEquatable<HardwareId>
    {
        /// <summary>
        /// Separates a primary id from its subtype, as in "JPEGV1.P1033_ONLY".
        /// </summary>
        private const char Dot = '.';
        private readonly string hardwareId;

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareId"/> class.
        /// </summary>
        /// <param name="hardwareId">
        /// The string representation of the hardware ID.
        /// </param>
        public HardwareId(string hardwareId)
        {
            // Null or whitespace ids are rejected here, so every later member can assume a
            // non-empty string.
            Parameter.RequiresNotNullOrWhiteSpace(hardwareId, nameof(hardwareId));

            // Ids are stored upper case, so equality and hashing behave as case-insensitive for
            // any two inputs that differ only in case.
            if (hardwareId.Equals(hardwareId.ToUpperInvariant(), StringComparison.Ordinal))
            {
                this.hardwareId = hardwareId;
            }
            else
            {
                Log.Warn(
                    "Hardware identifier shall be upper case. Found {0}.",
                    hardwareId);
                // Mixed or lower case input is accepted after a warning, not rejected.
                this.hardwareId = hardwareId.ToUpperInvariant();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the hardware id is primary, for instance P1033, ETRAX_100LX.
        /// </summary>
        public bool IsPrimary
        {
            // Any dot marks a subtype; an id with no dot is primary.
            get { return this.hardwareId.IndexOf(Dot) == -1; }
        }

        /// <summary>
        /// Overload for equality operator.
        /// </summary>
        /// <param name="first">
        /// The first <see cref="HardwareId"/> object in the comparison.
        /// </param>
        /// <param name="second">
        /// The second <see cref="HardwareId"/> object in the comparison.
        /// </param>
        /// <returns>
        /// True if <paramref name="first"/> is logically equal to <paramref name="second"/>.
        /// False if <paramref name="first"/> it not logically equal to <paramref name="second"/>.
        /// </returns>
        public static bool operator ==(HardwareId first, HardwareId second)
        {
            // The static object.Equals handles null on either side before calling the typed
            // Equals, so two nulls compare equal.
            return Equals(first, second);
        }

        /// <summary>
        /// Overload for inequality operator.
        /// </summary>
        /// <param name="first">
        /// The first <see cref="HardwareId"/> object in the comparison.
        /// </param>
        /// <param name="second">
        /// The second <see cref="HardwareId"/> object in the comparison.
        /// </param>
        /// <returns>
        /// True if <paramref name="first"/> is not logically equal to <paramref name="second"/>.
        /// False if <paramref name="first"/> is logically equal to <paramref name="second"/>.
        /// </returns>
        public static bool operator !=(HardwareId first, HardwareId second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Gets the primary <see cref="HardwareId"/>.
        /// </summary>
        /// <returns>
        /// The primary <see cref="HardwareId"/>.
        /// </returns>
        /// <remarks>
        /// For a <see cref="HardwareId"/> with the name "JPEGV1.P1033_ONLY", the primary
        /// <see cref="HardwareId"/> name is "JPEGV1".
        /// For an already primary <see cref="HardwareId"/> it will return itself.
        /// </remarks>
        public HardwareId GetPrimary()
        {
            int firstDotOccurence = this.hardwareId.IndexOf(Dot);
            // Only the text before the first dot is kept, so "A.B.C" gives "A". A new instance is
            // returned even when already primary. A leading dot leaves an empty prefix, which the
            // constructor rejects.
            return new HardwareId(this.IsPrimary ? this.hardwareId : this.hardwareId.Substring(0, firstDotOccurence));
        }

        /// <summary>
        /// Checks if the primary hardware ids are equal.
        /// </summary>
        /// <param name="otherHardwareId">The hardware id subtype to check against.</param>
        /// <returns>True if they match else false.</returns>
        public bool IsPrimaryIdEqual(HardwareId otherHardwareId)
        {
            Parameter.RequiresNotNull(otherHardwareId, nameof(otherHardwareId));
            // Compares only the parts before the first dot, so "JPEGV1.X" and "JPEGV1" match.
            return this.GetPrimary().hardwareId == otherHardwareId.GetPrimary().hardwareId;
        }

        /// <summary>
        /// Overriding hashcode method.
        /// </summary>
        /// <returns>The hashcode of hardware id.</returns>
        public override int GetHashCode()
        {
            // Hash uses the stored upper-case text, in step with Equals.
            return this.hardwareId.GetHashCode();
        }

        /// <summary>
        /// Method to compare equality.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>True if both objects match.  ElseFalse.</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as HardwareId);
        }

        /// <summary>
        /// Overriding ToString method.
        /// </summary>
        /// <returns>String that has been overridden.</returns>
        public override string ToString()
        {
            return this.hardwareId;
        }

        /// <summary>
        /// Method to compare equality.
        /// </summary>
        /// <param name="other">Object to compare with.</param>
        /// <returns>True if both objects match.  ElseFalse.</returns>
        public bool Equals(HardwareId other)
        {
            // The null check uses the overloaded != and so goes through static Equals, which
            // returns early on null and does not recurse.
            return other != null && other.hardwareId == this.hardwareId;
        }
    }
}
