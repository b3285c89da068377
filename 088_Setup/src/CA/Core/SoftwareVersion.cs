/*
 * Represents a software version as a System.Version built from up to four numeric parts, plus any
 * trailing text kept as Info, and remembers the text it came from for ToString and hashing. Text
 * that does not match the pattern leaves Version null, and such instances still compare by their
 * raw text. CompareTo defines the ordering, and Equals and all six operators are built on it, with
 * == and < handling null operands themselves.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace CA.Core
{
    public class SoftwareVersion : IComparable
    {
        #region Constants
        /// <summary>
        /// Each number is 1 to 9 digits so it fits an int, and info takes whatever follows:
        /// "5.2.1-beta" gives major 5, minor 2, build 1 and info "-beta", while "5.2.1.3.4" gives
        /// revision 3 and info ".4".
        /// </summary>
        private const string VersionRegExpText = @"^(?<major>\d{1,9})\.(?<minor>\d{1,9})(\.(?<build>\d{1,9}))?(\.(?<revision>\d{1,9}))?(?<info>.*)";
        #endregion

        #region Static Readonly Fields
        private static readonly Regex VersionRegExp = new Regex(VersionRegExpText, RegexOptions.Singleline | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        #endregion

        #region Constructors
        public SoftwareVersion(string versionText)
        {
            this.versionText = versionText;

            // Null or unmatched text leaves Version and Info null, so IsVersionValid is false,
            // while versionText still keeps the input.
            if (versionText != null)
            {
                Match m = SoftwareVersion.VersionRegExp.Match(versionText);

                if (m.Success)
                {
                    GroupCollection groups = m.Groups;
                    var sb = new StringBuilder();
                    // On a match, major and minor are always present, so the built text has two to
                    // four parts, which System.Version accepts.
                    if (!string.IsNullOrEmpty(groups["major"].Value))
                    {
                        sb.Append(groups["major"].Value);
                        if (!string.IsNullOrEmpty(groups["minor"].Value))
                        {
                            sb.Append("." + groups["minor"].Value);
                            if (!string.IsNullOrEmpty(groups["build"].Value))
                            {
                                sb.Append("." + groups["build"].Value);
                                if (!string.IsNullOrEmpty(groups["revision"].Value))
                                {
                                    sb.Append("." + groups["revision"].Value);
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(groups["info"].Value))
                    {
                        Info = groups["info"].Value;
                    }

                    Version = new Version(sb.ToString());
                }
            }
        }

        /// <summary>
        /// A part is used only if every earlier part is present, and System.Version needs at least
        /// major and minor, so leaving either of them empty makes the Version constructor throw.
        /// </summary>
        public SoftwareVersion(string major, string minor, string build, string revision, string infoText)
        {
            var sb = new StringBuilder();
            if (major != null && !string.IsNullOrEmpty(major))
            {
                sb.Append(major);
                if (minor != null && !string.IsNullOrEmpty(minor))
                {
                    sb.Append("." + minor);
                    if (build != null && !string.IsNullOrEmpty(build))
                    {
                        sb.Append("." + build);
                        if (revision != null && !string.IsNullOrEmpty(revision))
                        {
                            sb.Append("." + revision);
                        }
                    }
                }
            }

            this.Version = new Version(sb.ToString());
            if (infoText != null && !string.IsNullOrEmpty(infoText))
            {
                this.Info = infoText;
                // Info is appended directly to the numbers, so ("1", "2", null, null, "-rc") gives
                // the text "1.2-rc".
                sb.Append(infoText);
            }

            this.versionText = sb.ToString();
        }
        #endregion

        #region Public Properties
        public Version Version { get; }
        public string Info { get; }
        public bool IsVersionValid => this.Version != null;
        #endregion

        #region Public Methods
        /// <summary>
        /// Two nulls are equal; a null and a non-null are not, because the non-null side decides
        /// through CompareTo(null), which returns 1.
        /// </summary>
        public static bool operator ==(SoftwareVersion left, SoftwareVersion right)
        {
            if (!ReferenceEquals(left, null))
            {
                return left.CompareTo(right) == 0;
            }
            return ReferenceEquals(right, null);
        }

        public static bool operator !=(SoftwareVersion revision1, SoftwareVersion revision2)
        {
            return !(revision1 == revision2);
        }

        /// <summary>
        /// A null left operand is below any non-null right operand; &gt; and &gt;= are then derived
        /// from &lt; and ==.
        /// </summary>
        public static bool operator <(SoftwareVersion left, SoftwareVersion right)
        {
            if (!ReferenceEquals(left, null))
            {
                return left.CompareTo(right) < 0;
            }
            return !ReferenceEquals(right, null);
        }

        public static bool operator >(SoftwareVersion left, SoftwareVersion right)
        {
            return !(left < right) && !(left == right);
        }

        public static bool operator >=(SoftwareVersion left, SoftwareVersion right)
        {
            return !(left < right);
        }

        public static bool operator <=(SoftwareVersion left, SoftwareVersion right)
        {
            return (left < right) || (left == right);
        }

        public override string ToString()
        {
            return this.versionText;
        }
        #endregion

        #region Public Override Methods
        public int CompareTo(object obj)
        {
            // Any argument that is not a SoftwareVersion makes this cast throw
            // InvalidCastException; the null test below goes through the overloaded ==, which
            // calls CompareTo(null) on the non-null side and gets 1.
            var otherVersion = (SoftwareVersion)obj;

            if (otherVersion == null)
            {
                return 1;
            }

            int result;

            if (this.Version != null && otherVersion.Version != null)
            {
                result = this.Version.CompareTo(otherVersion.Version);
            }
            else
            {
                // Parsed versions sort above unparsed ones, and two unparsed ones compare their
                // raw text with current-culture rules, so their order can change with the thread
                // culture.
                if (this.Version == null && otherVersion.Version == null)
                {
                    return string.Compare(this.versionText, otherVersion.versionText, StringComparison.CurrentCulture);
                }

                if (this.Version != null)
                {
                    return 1;
                }

                return -1;
            }

            if (result == 0)
            {
                // With equal numbers, a version carrying Info sorts below one without it, so
                // "1.2-beta" < "1.2", and two Infos compare by current culture.
                if (this.Info != null && otherVersion.Info != null)
                {
                    result = string.Compare(this.Info, otherVersion.Info, StringComparison.CurrentCulture);
                }
                else
                {
                    if (this.Info != null)
                    {
                        return -1;
                    }

                    if (otherVersion.Info != null)
                    {
                        return 1;
                    }
                }
            }

            return result;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SoftwareVersion))
            {
                return false;
            }

            return this.CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            return this.versionText.GetHashCode(StringComparison.CurrentCulture);
        }
        #endregion

        #region Private Members
        private readonly string versionText;
        #endregion
    }
}
