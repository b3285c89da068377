namespace CA.Core.Logging
{
    /// <summary>
    /// The debug log configuration the program activated at start (level, file size, history), which the debug log
    /// settings change.
    /// </summary>
    public interface IDebugLogStartup
    {
        IDebugLogConfiguration DebugLogConfiguration { get; }
    }
}
