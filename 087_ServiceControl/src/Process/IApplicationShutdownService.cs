namespace ServiceControl.Process
{
    /// <summary>
    /// Ends the program when the setup signals the named shutdown event (ApplicationShutdownService).
    /// </summary>
    public interface IApplicationShutdownService
    {
        void Start();
    }
}
