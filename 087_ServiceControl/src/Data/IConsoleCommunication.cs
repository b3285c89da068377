namespace ServiceControl.Data
{
    /// <summary>
    /// The product's admin console: its file name and the arguments that save the chosen settings.
    /// </summary>
    public interface IConsoleCommunication
    {
        string ConsoleName { get; }

        string BuildConsoleParameters(ServerSettings serverSettings, bool rebootRequired);
    }
}
