namespace CA.Core.Environments
{
    /// <summary>How this assembly was built.</summary>
    public static class Build
    {
#if DEBUG
        public static bool IsDebug => true;
#else
        public static bool IsDebug => false;
#endif

        public static new string ToString()
        {
            return IsDebug ? "Debug" : "Release";
        }
    }
}
