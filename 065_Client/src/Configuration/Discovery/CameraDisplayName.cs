/*
 * Wraps a camera name so that names sort and compare naturally. The name is split into a text
 * prefix, the first run of digits as a number, and the rest, and these three parts are compared in
 * that order. The text parts are compared without regard to case under the current culture.
 * Equality, hashing and every comparison operator go through the same split, so two names are
 * equal exactly when all three parts compare equal. A type converter lets string-based code create
 * and read the name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Client.Configuration.Discovery;

[TypeConverter(typeof(CameraDisplayNameTypeConverter))]
public class CameraDisplayName : IComparable<CameraDisplayName>, IComparable
{
    public CameraDisplayName(string name)
    {
        this.name = name;
    }

    public string Name
    {
        get { return this.name; }
    }

    /// <summary>
    /// Splits Name into (prefix, number, suffix), so "Camera 12b" gives ("Camera ", 12, "b"). A
    /// null or empty name gives (empty, null, null). A name with no digits, or whose digit run
    /// overflows Int32, gives (whole name, null, null) and is compared as text alone.
    /// </summary>
    public Tuple<string, int?, string> Components
    {
        get
        {
            if (String.IsNullOrEmpty(this.Name))
            {
                return new Tuple<string, int?, string>(String.Empty, null, null);
            }

            Match m = Regex.Match(this.Name, "^([^\\d]*)(\\d+)(.*)?$");
            if (m.Success)
            {
                string leadingNonNumbers = m.Groups[1].Value;
                int number = 0;
                if (Int32.TryParse(m.Groups[2].Value, NumberStyles.Integer, CultureInfo.CurrentCulture, out number))
                {
                    // Group 3 is optional, but its Value is an empty string rather than null when
                    // the digits end the name.
                    string trailingNonNumbers = m.Groups[3].Value;
                    return new Tuple<string, int?, string>(leadingNonNumbers, number, trailingNonNumbers);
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
        return CameraDisplayName.Compare(first, second) < 0;
    }

    public static bool operator >(CameraDisplayName first, CameraDisplayName second)
    {
        return CameraDisplayName.Compare(first, second) > 0;
    }

    public static bool operator ==(CameraDisplayName first, CameraDisplayName second)
    {
        // Object.Equals handles null on either side before it calls Equals, so the null checks
        // inside Equals don't recurse into this operator.
        return Object.Equals(first, second);
    }

    public static bool operator !=(CameraDisplayName first, CameraDisplayName second)
    {
        return !Object.Equals(first, second);
    }

    public static bool operator <=(CameraDisplayName left, CameraDisplayName right)
    {
        // Null sorts before everything, so a null left side is always less than or equal.
        return ReferenceEquals(left, null) || left.CompareTo(right) <= 0;
    }

    public static bool operator >=(CameraDisplayName left, CameraDisplayName right)
    {
        // A null left side is greater than or equal only to another null.
        return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.CompareTo(right) >= 0;
    }

    public int CompareTo(object obj)
    {
        return this.CompareTo(obj as CameraDisplayName);
    }

    /// <summary>
    /// Compares prefix, then number, then suffix. For "Cam 2" against "Cam 10" the prefixes tie and
    /// 2 &lt; 10, giving -1, whereas plain string comparison would put "Cam 10" first. Any name is
    /// greater than null.
    /// </summary>
    public int CompareTo(CameraDisplayName other)
    {
        if (other == null)
        {
            return 1;
        }

        var leftParts = this.Components;
        var rightParts = other.Components;

        int res = CameraDisplayName.Compare(leftParts.Item1, rightParts.Item1);
        if (res != 0)
        {
            return res;
        }

        res = CameraDisplayName.Compare(leftParts.Item2, rightParts.Item2);
        if (res != 0)
        {
            return res;
        }

        return CameraDisplayName.Compare(leftParts.Item3, rightParts.Item3);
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

        // Equality is based on comparison, so "cam 01" equals "Cam 1": the prefixes match when
        // case is ignored, both numbers are 1, and both suffixes are empty.
        return this.CompareTo(other) == 0;
    }

    public override int GetHashCode()
    {
        // Hashes the same parts the comparison uses, with the same culture and case rule, so names
        // that compare equal hash equally. Name itself is not hashed, because "Cam 01" and "Cam 1"
        // must collide.
        var parts = this.Components;
        var compareInfo = CultureInfo.CurrentCulture.CompareInfo;
        return HashCode.Combine(
            compareInfo.GetHashCode(parts.Item1 ?? String.Empty, CompareOptions.IgnoreCase),
            parts.Item2,
            compareInfo.GetHashCode(parts.Item3 ?? String.Empty, CompareOptions.IgnoreCase));
    }

    private static int Compare(int? first, int? second)
    {
        // When exactly one side has a number, the numbered name sorts first: "Door5" and "Door"
        // share the prefix "Door", so "Door5" comes before "Door".
        if (first.HasValue ^ second.HasValue)
        {
            return first.HasValue ? -1 : 1;
        }

        // Reached when both have values and they differ. When both are null, control falls through
        // to 0.
        if (first.HasValue && first.Value != second.Value)
        {
            return first < second ? -1 : 1;
        }

        return 0;
    }

    private static int Compare(string first, string second)
    {
        return String.Compare(first, second, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
    }

    private static int Compare(CameraDisplayName first, CameraDisplayName second)
    {
        // Nulls order first, which matches CompareTo returning 1 when compared against null.
        if (first == null)
        {
            return second == null ? 0 : -1;
        }

        return first.CompareTo(second);
    }

    private readonly string name;
}
