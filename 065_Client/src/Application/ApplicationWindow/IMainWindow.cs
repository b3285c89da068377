namespace Client.Application.ApplicationWindow
{
    /// <summary>
    /// Exposes methods to control the main window.
    /// </summary>
    public interface IMainWindow
    {
        /// <summary>
        /// Closes the main window.
        /// </summary>
        void Close();

        /// <summary>
        /// Restarts the application and reestablishes connections.
        /// </summary>
        void Restart();
    }
}
