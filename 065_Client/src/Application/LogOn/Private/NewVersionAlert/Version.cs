/*
 * Parses a dotted version string into its first three integer parts and compares versions
 * numerically, part by part. A version is comparable only when those parts parsed; null input, or
 * a non-numeric part among the first three, leaves it not comparable. The comparison operators
 * throw on a version that is not comparable, so callers check IsComparable first. ToString gives
 * back the raw text.
 */
using System;

namespace Client.Application.LogOn.Private.NewVersionAlert
{
    internal class Version
    {
        public const int NumberOfVersionPartsToIncludeInComparison = 3;

        private readonly string versionString;
        private readonly int[] parts;

        public Version(string versionString)
        {
            this.versionString = versionString;

            this.parts = null;

            if (versionString != null)
            {
                this.parts = new int[NumberOfVersionPartsToIncludeInComparison];
                string[] segments = versionString.Split('.');

                if (segments.Length >= NumberOfVersionPartsToIncludeInComparison)
                {
                    for (int i = 0; i < NumberOfVersionPartsToIncludeInComparison; ++i)
                    {
                        // One failed part discards all parts, so 1.x.3 is not comparable.
                        var success = int.TryParse(segments[i], out this.parts[i]);
                        if (!success)
                        {
                            this.parts = null;
                            break;
                        }
                    }
                }
            }

            this.IsComparable = this.parts != null;
        }

        public bool IsComparable { get; }

        public static bool operator >(Version a, Version b)
        {
            return FirstArgumentLargerThanSecondArgumentOrEventuallyEqual(a, b, false);
        }

        public static bool operator <(Version a, Version b)
        {
            return FirstArgumentLargerThanSecondArgumentOrEventuallyEqual(b, a, false);
        }

        public static bool operator >=(Version a, Version b)
        {
            return FirstArgumentLargerThanSecondArgumentOrEventuallyEqual(a, b, true);
        }

        public static bool operator <=(Version a, Version b)
        {
            return FirstArgumentLargerThanSecondArgumentOrEventuallyEqual(b, a, true);
        }

        private static bool FirstArgumentLargerThanSecondArgumentOrEventuallyEqual(Version a, Version b, bool resultIfEqual)
        {
            if (!a.IsComparable || !b.IsComparable)
            {
                throw new InvalidOperationException("Version not in a comparable form");
            }

            for (int i = 0; i < NumberOfVersionPartsToIncludeInComparison; ++i)
            {
                if (a.parts[i] > b.parts[i])
                {
                    return true;
                }
                else if (a.parts[i] < b.parts[i])
                {
                    return false;
                }
            }

            return resultIfEqual;
        }

        public override string ToString()
        {
            return this.versionString ?? "NULL";
        }
    }
}
