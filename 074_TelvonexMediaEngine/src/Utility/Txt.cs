using System;
using System.Globalization;
using System.Linq;

namespace Telvonex.MediaEngine.Utility
{
    /// <summary>
    /// This class hijacks the <see cref="CultureInfo.InvariantCulture"/> to overwrite the <see cref="DateTimeFormatInfo.ShortDatePattern"/> property
    /// with the custom <c>yyyy-MM-dd</c> value, thus allowing for using only one culture and ensuring consistent utilization across the project.
    /// </summary>
    public static class Txt
    {
        /// <summary>
        /// This "culture" is technically a cloned version of <see cref="CultureInfo.InvariantCulture" /> but
        /// with the <see cref="DateTimeFormatInfo.ShortDatePattern"/> set to the custom "yyyy-MM-dd" value.
        /// </summary>
        private static readonly CultureInfo TextCultureInfo;

        static Txt()
        {
            // InvariantCulture is read-only, so its DateTimeFormat can't be changed in place.
            // Cloning the DateTimeFormatInfo gives a writable copy.
            var clonedFormat = (DateTimeFormatInfo) CultureInfo.InvariantCulture.DateTimeFormat.Clone();
            clonedFormat.ShortDatePattern = "yyyy-MM-dd";
            // The cloned CultureInfo is writable, so its DateTimeFormat can be replaced. The
            // shared InvariantCulture stays untouched.
            TextCultureInfo = (CultureInfo) CultureInfo.InvariantCulture.Clone();
            TextCultureInfo.DateTimeFormat = clonedFormat;
        }

        /// <summary>
        /// Formats the given <see cref="FormattableString"/> with the text culture.
        /// </summary>
        public static string Invariant(FormattableString formattable)
        {
            // Each argument is formatted with the text culture, so a date placeholder with the "d"
            // specifier renders as yyyy-MM-dd.
            return string.Format(TextCultureInfo, formattable.Format, args: formattable.GetArguments());
        }

        /// <summary>
        /// Like <see cref="Invariant(FormattableString)"/>, but for multiple <see cref="FormattableString"/>s.
        /// </summary>
        public static string Invariant(params FormattableString[] stringsToJoin)
        {
            // Each part is formatted on its own and joined with no separator. An empty array
            // yields an empty string.
            return string.Join(string.Empty, stringsToJoin.Select(Invariant));
        }
    }
}
