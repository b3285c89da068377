/*
 * String identifier with value semantics. Equality and hashing ignore case, while ordering and the
 * <, >, <=, >= operators use case-sensitive ordinal comparison. So "abc" == "ABC" is true, yet
 * "abc" > "ABC" is also true, because 'a' (97) sorts after 'A' (65).
 */
using System;
using static Telvonex.Core.Contracts.Parameter;

namespace ExternalApi.AcsApi.DeviceHandling.Devices.Dtos
{
    public class IdDto : IComparable
    {
        public IdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }

        /// <summary>
        /// Two nulls count as equal, and a null left side against a non-null right side is unequal.
        /// Otherwise the call goes to Equals(IdDto), which does not compare runtime types, so a
        /// DeviceIdDto and a plain IdDto with the same Id are equal.
        /// </summary>
        public static bool operator ==(IdDto x, IdDto y)
        {
            if (x is null && y is null)
            {
                return true;
            }
            
            if (x is null)
            {
                return false;
            }

            return x.Equals(y);
        }

        public static bool operator !=(IdDto x, IdDto y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Unlike ==, the ordering operators reject null operands through RequiresNotNull before
        /// comparing.
        /// </summary>
        public static bool operator <(IdDto x, IdDto y)
        {
            RequiresNotNull(x);
            RequiresNotNull(y);

            return x.CompareTo(y) < 0;
        }

        public static bool operator >(IdDto x, IdDto y)
        {
            RequiresNotNull(x);
            RequiresNotNull(y);

            return x.CompareTo(y) > 0;
        }

        public static bool operator <=(IdDto x, IdDto y)
        {
            RequiresNotNull(x);
            RequiresNotNull(y);

            return x.CompareTo(y) <= 0;
        }

        public static bool operator >=(IdDto x, IdDto y)
        {
            RequiresNotNull(x);
            RequiresNotNull(y);

            return x.CompareTo(y) >= 0;
        }

        /// <summary>
        /// Casts without a type check, so a non-IdDto argument throws InvalidCastException, and a
        /// null argument fails when other.Id is read.
        /// </summary>
        public int CompareTo(object obj)
        {
            IdDto other = (IdDto)obj;
            return string.Compare(Id, other.Id, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            // Hashes with OrdinalIgnoreCase so that ids equal under Equals, such as "Cam1" and
            // "CAM1", get the same hash; a null Id hashes to 0.
            return Id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Id);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IdDto);
        }

        public bool Equals(IdDto other)
        {
            // other != null goes back through the overloaded operator, which calls Equals(null)
            // once more and gets false there, so the chain ends after one extra step.
            return other != null && string.Equals(Id, other.Id, StringComparison.OrdinalIgnoreCase);
        }
    }
}
