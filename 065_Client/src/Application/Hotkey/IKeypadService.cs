namespace Client.Application.Hotkey
{
    /// <summary>
    /// Interface for keypad service <see cref="KeypadService"/>.
    /// </summary>
    public interface IKeypadService
    {
        /// <summary>
        /// Gets or sets a value indicating whether the service is paused.
        /// </summary>
        bool IsPaused { get; set; }

        /// <summary>
        /// Starts the keypad service.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the service.
        /// </summary>
        void Stop();
    }
}
