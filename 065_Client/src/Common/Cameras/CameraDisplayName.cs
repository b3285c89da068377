/*
 * Wraps a camera name so that names sort naturally. Each name splits into a leading non-digit
 * prefix, its first run of digits as a number, and the rest as a suffix, which are compared in
 * that order. Equality, the relational operators and the hash all use that same split, with
 * culture-aware, case-insensitive text comparison. Implicit conversions let strings and names
 * stand in for each other.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Client.Common.Cameras
{
    [TypeConverter(typeof(CameraDisplayNameTypeConverter))]
    public class CameraDisplayName : IComparable<CameraDisplayName>, IComparable
    {
        private readonly string name;

        public CameraDisplayName(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// The regex runs again on each access. For "Lobby 12b" this yields ("Lobby ", 12, "b").
        /// For a name with no digits, such as "Entrance", or with digits too long for an int, the
        /// whole name becomes the prefix, and the number and suffix are null.
        /// </summary>
        public Tuple<string, int?, string> Components
        {
            get
            {
                var match = Regex.Match(this.Name, @"^([^\d]*)(\d+)(.*)?$");
                if (match.Success)
                {
                    var prefix = match.Groups[1].Value;
                    var number = 0;
                    if (int.TryParse(match.Groups[2].Value, NumberStyles.Integer, CultureInfo.CurrentCulture, out number))
                    {
                        // This is an empty string when nothing follows the digits, so "Cam7" gives
                        // a suffix of "".
                        var suffix = match.Groups[3].Value;
                        return new Tuple<string, int?, string>(prefix, number, suffix);
                    }
                }

                return new Tuple<string, int?, string>(this.Name, null, null);
            }
        }

        public static implicit operator string(CameraDisplayName cameraName)
        {
            return cameraName.Name;
        }

        public static implicit operator CameraDisplayName(string name)
        {
            return new CameraDisplayName(name);
        }

        public static bool operator <(CameraDisplayName first, CameraDisplayName second)
        {
            return Compare(first, second) < 0;
        }

        public static bool operator >(CameraDisplayName first, CameraDisplayName second)
        {
            return Compare(first, second) > 0;
        }

        public static bool operator ==(CameraDisplayName first, CameraDisplayName second)
        {
            return Equals(first, second);
        }

        public static bool operator !=(CameraDisplayName first, CameraDisplayName second)
        {
            return !Equals(first, second);
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo(obj as CameraDisplayName);
        }

        public int CompareTo(CameraDisplayName other)
        {
            // A null other sorts this name after it.
            if (other == null)
            {
                return 1;
            }

            var me = this.Components;
            var they = other.Components;
            // Example: "Cam2" and "cam10" have equal prefixes under the case-insensitive
            // comparison, so 2 < 10 decides and "Cam2" comes first, unlike a plain string sort.
            var comparePrefixResult = CameraDisplayName.Compare(me.Item1, they.Item1);
            if (comparePrefixResult != 0)
            {
                return comparePrefixResult;
            }

            var compareNumberResult = CameraDisplayName.Compare(me.Item2, they.Item2);
            if (compareNumberResult != 0)
            {
                return compareNumberResult;
            }

            return CameraDisplayName.Compare(me.Item3, they.Item3);
        }

        public override string ToString()
        {
            return this.Name;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as CameraDisplayName);
        }

        public bool Equals(CameraDisplayName other)
        {
            if (other == null)
            {
                return false;
            }

            // Equality means comparing as equal, so "CAM3" equals "cam3".
            return this.CompareTo(other) == 0;
        }

        /// <summary>
        /// Hashes the components the same way CompareTo compares them, so equal values hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var components = this.Components;
                var comparer = StringComparer.Create(CultureInfo.CurrentCulture, true);
                var hash = comparer.GetHashCode(components.Item1);
                hash = (hash * 397) ^ components.Item2.GetHashCode();
                hash = (hash * 397) ^ (components.Item3 == null ? 0 : comparer.GetHashCode(components.Item3));
                return hash;
            }
        }

        private static int Compare(int? first, int? second)
        {
            // When exactly one side has a number, the numbered side sorts first. With equal
            // prefixes, "Cam5" therefore comes before "Cam".
            if (first.HasValue ^ second.HasValue)
            {
                return first.HasValue ? -1 : 1;
            }
            else if (first.HasValue && first.Value != second.Value)
            {
                return first < second ? -1 : 1;
            }
            return 0;
        }

        private static int Compare(string first, string second)
        {
            return string.Compare(first, second, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
        }

        private static int Compare(CameraDisplayName first, CameraDisplayName second)
        {
            // Two nulls compare equal, and a null first operand sorts before any name.
            if (first == null)
            {
                return second == null ? 0 : -1;
            }

            return first.CompareTo(second);
        }
    }
}
