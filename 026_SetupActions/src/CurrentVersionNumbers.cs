/*
 * Holds fixed server and client registry version numbers as shared values.
 */
namespace SetupActions
{
    internal static class CurrentVersionNumbers
    {
        public static readonly int ServerRegistry = 6;
        public static readonly int ClientRegistry = 4;
    }
}
