namespace CA.Core.Logging.Private
{
    /// <summary>
    /// The debug log configuration the program activated at start with <see cref="DebugLogStartup.ActivateLogging"/>;
    /// null when logging was not activated that way.
    /// </summary>
    internal class DebugLogStartupService : IDebugLogStartup
    {
        public IDebugLogConfiguration DebugLogConfiguration => DebugLogStartup.ActivatedConfiguration;
    }
}
