/*
 * Derives ordering, equality and all comparison operators from a key array that each subclass
 * supplies. Keys are compared in order, the first difference decides, and null sorts after any
 * non-null instance. GetHashCode returns a constant, which keeps it consistent with key-based
 * Equals but puts every instance in one hash bucket.
 */
using System;

namespace Client.Management.DeviceConfigurationTelemetry.Private
{
    internal abstract class ComparableExtra<T> : IComparable<T>
    {
        protected abstract IComparable[] GetCompareElements();

        public static bool operator ==(ComparableExtra<T> left, ComparableExtra<T> right)
        {
            return Compare(left, right) == 0;
        }

        public static bool operator !=(ComparableExtra<T> left, ComparableExtra<T> right)
        {
            return Compare(left, right) != 0;
        }

        public static bool operator <(ComparableExtra<T> left, ComparableExtra<T> right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator <=(ComparableExtra<T> left, ComparableExtra<T> right)
        {
            return Compare(left, right) <= 0;
        }

        public static bool operator >(ComparableExtra<T> left, ComparableExtra<T> right)
        {
            return Compare(left, right) > 0;
        }

        public static bool operator >=(ComparableExtra<T> left, ComparableExtra<T> right)
        {
            return Compare(left, right) >= 0;
        }

        public int CompareTo(T other)
        {
            // Anything that is not a ComparableExtra<T> becomes null through the cast and so
            // compares as larger, giving -1.
            return Compare(this, other as ComparableExtra<T>);
        }

        public override bool Equals(object obj)
        {
            // For the same reason, an object of another type is never equal.
            return Compare(this, obj as ComparableExtra<T>) == 0;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        private static int Compare(ComparableExtra<T> left, ComparableExtra<T> right)
        {
            // null is always considered to be "larger"
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return 0;
            }

            if (ReferenceEquals(left, null))
            {
                return 1;
            }
            if (ReferenceEquals(right, null))
            {
                return -1;
            }

            var leftElems = left.GetCompareElements();
            var rightElems = right.GetCompareElements();

            // Only the left keys are looped over, so both sides are expected to return arrays of
            // the same length and types. Example: keys ("A", 5) against ("A", 7) tie on "A", then
            // 5 against 7 gives a negative result.
            for (int i = 0; i < leftElems.Length; i++)
            {
                int result = leftElems[i].CompareTo(rightElems[i]);
                if (result != 0)
                {
                    return result;
                }
            }

            return 0;
        }
    }
}
