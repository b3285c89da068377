using System;
using Client.Common.Cameras.Data;

namespace Client.Application.Hotkey
{
    /// <summary>
    /// Interface for joystick service.
    /// </summary>
    public interface IJoystickService
    {
        /// <summary>
        /// Occurs when the joystick is moved.
        /// </summary>
        event EventHandler<JoystickEventArgs> JoystickMoved;

        /// <summary>
        /// Occurs when joystick encounters an error.
        /// </summary>
        event EventHandler JoystickError;

        /// <summary>
        /// Gets or sets a value indicating whether the service is paused.
        /// </summary>
        bool IsPaused { get; set; }

        /// <summary>
        /// Gets a value indicating whether joystick is used for playback control.
        /// </summary>
        bool IsUsingJoystickPlaybackControl { get; }

        /// <summary>
        /// Starts the joystick service.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the joystick service.
        /// </summary>
        void Stop();

        /// <summary>
        /// Moves Pan Tilt Zoom camera.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <param name="state">The joystick state.</param>
        void MovePtz(CameraModel camera, TelvonexJoystickState state);

        /// <summary>
        /// Stops Pan Tilt Zoom camera.
        /// </summary>
        /// <param name="camera">The camera.</param>
        void StopPtz(CameraModel camera);
    }
}
