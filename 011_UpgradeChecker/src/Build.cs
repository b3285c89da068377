namespace UpgradeChecker
{
    /// <summary>
    /// Does only exist to make the usage of the field IsDebug in this assembly more readable.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// A field allowing for simple debugging support.
        /// </summary>
        public static readonly bool IsDebug =
#if DEBUG
 true;
#else
 false;
#endif
    }
}
