namespace CA.Core.ServiceControlCommunication.Messages
{
    /// <summary>
    /// The server database an upgrade step works on.
    /// </summary>
    public enum DatabaseName
    {
        Main,
        Logs,
        Recordings,
        AuditData,
        RavenDB
    }
}
