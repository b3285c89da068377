namespace SystemReport
{
    /// <summary>
    /// Application service interface.
    /// </summary>
    public interface IApplicationService
    {
        /// <summary>
        /// Runs this application.
        /// </summary>
        void Run();
    }
}
