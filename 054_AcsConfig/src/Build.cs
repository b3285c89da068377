namespace AcsConfig
{
    /// <summary>
    /// AcsDebugLocations checks this before building paths under the source-tree runtime folder.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// Build mode - true indicates the build is a debug build and it's debug symbols are included
        /// </summary>
        public static readonly bool IsDebug;
    }
}
