namespace CA.Core.Text
{
    /// <summary>
    /// Shortens a text to a maximum length, ending it with "..." when it was cut (tray balloon texts).
    /// </summary>
    public static class TextTruncater
    {
        private const string Ellipsis = "...";

        public static string Truncate(string text, int maximumLength)
        {
            if (string.IsNullOrEmpty(text) || text.Length <= maximumLength)
            {
                return text;
            }

            if (maximumLength <= Ellipsis.Length)
            {
                return text.Substring(0, maximumLength);
            }

            return text.Substring(0, maximumLength - Ellipsis.Length) + Ellipsis;
        }
    }
}
