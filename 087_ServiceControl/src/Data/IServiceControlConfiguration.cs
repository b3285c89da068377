namespace ServiceControl.Data
{
    /// <summary>
    /// What each product (ACS, ACM) gives the service control: its console, window title and backup note.
    /// </summary>
    public interface IServiceControlConfiguration
    {
        IConsoleCommunication ConsoleConfiguration { get; }

        string ApplicationTitle { get; }

        string BackupNote { get; }
    }
}
