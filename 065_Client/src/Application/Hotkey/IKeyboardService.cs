using System.Windows;

namespace Client.Application.Hotkey
{
    /// <summary>
    /// Interface for <see cref="KeyboardService"/>.
    /// </summary>
    public interface IKeyboardService
    {
        /// <summary>
        /// Gets or sets a value indicating whether the service is paused.
        /// </summary>
        bool IsPaused { get; set; }

        /// <summary>
        /// Starts the keyboard service.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the keyboard service.
        /// </summary>
        void Stop();

        /// <summary>
        /// Registers a window to control hotkeys.
        /// </summary>
        /// <param name="window">The window to register.</param>
        void RegisterWindow(Window window);

        /// <summary>
        /// Unregisters a window to control hotkeys.
        /// </summary>
        /// <param name="window">The window to unregister.</param>
        void UnregisterWindow(Window window);
    }
}
