namespace Client.Application.LogOn.Services
{
    /// <summary>
    /// Subscribes to server events after log on and unsubscribes from them again.
    /// </summary>
    public interface IPostLogOnService
    {
        /// <summary>
        /// Call Stop before a second Start, or events may be handled twice.
        /// </summary>
        void StartListeningForServerEvents();
        void StopListeningForServerEvents();
    }
}
