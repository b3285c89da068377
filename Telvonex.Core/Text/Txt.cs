using System;
using System.Globalization;

namespace Telvonex.Core.Text
{
    /// <summary>Culture-independent text from interpolated strings.</summary>
    public static class Txt
    {
        public static string I(FormattableString text)
        {
            return text == null ? null : text.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The parts, each culture-independent, joined in order.</summary>
        public static string I(params FormattableString[] texts)
        {
            return texts == null ? null : string.Concat(Array.ConvertAll(texts, text => I(text)));
        }

        public static string Invariant(FormattableString text)
        {
            return I(text);
        }
    }
}
