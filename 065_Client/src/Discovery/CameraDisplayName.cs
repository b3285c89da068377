/*
 * Wraps a camera name so that names sort and compare in a natural order. The name is split into
 * the text before its first run of digits, that run read as a number, and the text after it. The
 * three parts are compared in turn, ignoring case under the current culture. Equality, the
 * relational operators and the hash all go through these parts, and implicit conversions plus a
 * type converter let the type stand in for a plain string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Client.Discovery
{
    [TypeConverter(typeof(CameraDisplayNameTypeConverter))]
    public class CameraDisplayName : IComparable<CameraDisplayName>, IComparable
    {
        private readonly string name;

        public CameraDisplayName(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }

        /// <summary>
        /// Splits the name on its first run of digits, so "Cam12 North" gives ("Cam", 12, "
        /// North"). A name with no digits, or whose digit run does not fit in an int, returns the
        /// whole name as the head with a null id and a null rest.
        /// </summary>
        public Tuple<string, int?, string> Components
        {
            get
            {
                // Get camera name and split it into head, Id and rest
                var match = Regex.Match(Name, @"^([^\d]*)(\d+)(.*)?$");
                if (match.Success)
                {
                    var head = match.Groups[1].Value;

                    int id = 0;
                    if (int.TryParse(match.Groups[2].Value, NumberStyles.Integer, CultureInfo.CurrentCulture, out id))
                    {
                        var rest = match.Groups[3].Value;
                        return Tuple.Create(head, new int?(id), rest);
                    }
                }

                return Tuple.Create(Name, default(int?), (string)null);
            }
        }

        public static implicit operator string(CameraDisplayName cameraName) { return cameraName.Name; }
        public static implicit operator CameraDisplayName(string name) { return new CameraDisplayName(name); }

        /// <summary>
        /// Both operators go through the static Compare, so a null operand sorts before any
        /// non-null one.
        /// </summary>
        public static bool operator <(CameraDisplayName first, CameraDisplayName second) { return Compare(first, second) < 0; }
        public static bool operator >(CameraDisplayName first, CameraDisplayName second) { return Compare(first, second) > 0; }

        /// <summary>
        /// Equals here is object.Equals, which settles null and same-reference operands itself
        /// before calling the instance Equals, so a comparison with null does not recurse into
        /// CompareTo.
        /// </summary>
        public static bool operator ==(CameraDisplayName first, CameraDisplayName second) { return Equals(first, second); }
        public static bool operator !=(CameraDisplayName first, CameraDisplayName second) { return !Equals(first, second); }

        public int CompareTo(object obj) { return CompareTo(obj as CameraDisplayName); }
        /// <summary>
        /// Orders by head text, then numeric id, then rest, so "Cam2" sorts before "Cam10" because
        /// 2 &lt; 10, where a plain string order would put "Cam10" first. A non-null instance sorts
        /// after null.
        /// </summary>
        public int CompareTo(CameraDisplayName other)
        {
            if (other == null) return 1;

            var thisComponents = Components;
            var thatComponents = other.Components;

            // Make sure "head" is equal
            var result = Compare(thisComponents.Item1, thatComponents.Item1);
            if (result != 0) return result;

            // Make sure "id" is equal
            result = Compare(thisComponents.Item2, thatComponents.Item2);
            if (result != 0) return result;

            // Compare "tails"
            result = Compare(thisComponents.Item3, thatComponents.Item3);
            return result;
        }

        public override string ToString() { return Name; }

        public override bool Equals(object obj) { return Equals(obj as CameraDisplayName); }
        public bool Equals(CameraDisplayName other)
        {
            if (other == null) return false;

            return CompareTo(other) == 0;
        }
        /// <summary>
        /// The hash comes from the same components and case-insensitive comparison that Equals uses.
        /// </summary>
        public override int GetHashCode()
        {
            var components = Components;
            return CultureInfo.CurrentCulture.CompareInfo.GetSortKey(components.Item1, CompareOptions.IgnoreCase).GetHashCode() ^ components.Item2.GetHashCode();
        }

        /// <summary>
        /// Any value sorts before no value: with equal heads, "Cam1" (id 1) comes before "Cam" (no
        /// id). Two nulls, or two equal values, compare as 0.
        /// </summary>
        private static int Compare(int? first, int? second)
        {
            if (first.HasValue ^ second.HasValue)
            {
                return first.HasValue ? -1 : 1;
            }

            if (first.HasValue && first.Value != second)
            {
                return first < second ? -1 : 1;
            }

            return 0;
        }

        /// <summary>
        /// string.Compare accepts nulls and orders null before any string, so the null rest of a
        /// name without digits compares without throwing.
        /// </summary>
        private static int Compare(string first, string second) { return string.Compare(first, second, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase); }

        /// <summary>
        /// Used by the &lt; and &gt; operators: a null first operand is less than a non-null second
        /// and equal to a null one, and a null second operand makes any non-null first greater.
        /// </summary>
        private static int Compare(CameraDisplayName first, CameraDisplayName second)
        {
            if (first == null)
            {
                if (second != null) return -1;
                else return 0;
            }

            return first.CompareTo(second);
        }
    }
}
