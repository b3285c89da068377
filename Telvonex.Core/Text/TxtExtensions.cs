namespace Telvonex.Core.Text
{
    /// <summary>Marks text as meant to be culture-free: $"...".I() where only strings are put in.</summary>
    public static class TxtExtensions
    {
        public static string I(this string text)
        {
            return text;
        }
    }
}
