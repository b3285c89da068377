namespace Telvonex.Core.Diagnostics
{
    public static class StringExtensions
    {
        /// <summary>Diagnostic text for messages: already formatted text stays as it is.</summary>
        public static string ToInvariant(this string text)
        {
            return text;
        }
    }
}
