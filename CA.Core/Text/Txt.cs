using System;

namespace CA.Core.Text
{
    /// <summary>
    /// Formats text with the invariant culture (log and exception text that must not depend on the UI language).
    /// </summary>
    public static class Txt
    {
        public static string I(FormattableString text)
        {
            return Telvonex.Core.Text.Txt.I(text);
        }

        public static string I(params FormattableString[] texts)
        {
            return Telvonex.Core.Text.Txt.I(texts);
        }
    }
}
