/*
 * Translates a filtered joystick state into continuous pan, tilt and zoom commands for one camera
 * through the PTZ command service. A null state sends zero pan, tilt and zoom. Otherwise the axes
 * are scaled down, optionally boosted or reduced by the fast or slow button, and sent only for the
 * axes whose change flags are set.
 */
namespace Client.Application.Hotkeys
{
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Client.Common.Cameras.Data;
    using Client.LiveView.Ptz;
    using Client.LiveView.Ptz.Private;

    /// <summary>
    /// Handles the joystick control.
    /// </summary>
    public static class JoystickControl
    {
        /// <summary>
        /// Axis values are divided by this first, then the result is multiplied or divided by
        /// Power. For example, X = 437 gives 43, or 430 with the fast button held, or 4 with the
        /// slow button held.
        /// </summary>
        private const int ScaleValue = 10;
        private const int Power = 10;
        private const int SlowButtonIndex = 10;
        private const int FastButtonIndex = 11;

        /// <summary>
        /// Interprets the joystick state and sends PTZ commands to the camera.
        /// </summary>
        /// <param name="state">Joystick State.</param>
        /// <param name="camera">The Camera.</param>
        /// <returns>True when the joystick data is handled.</returns>
        public static bool HandleMovement(TelvonexJoystickState state, CameraModel camera)
        {
            var ptzCommand = ServiceLocator.Get<IPtzCommandService>();

            // The access check runs before the null check, so a null state sends nothing when
            // access is missing.
            if (!ptzCommand.HasPtzAccess(camera))
            {
                Log.Info("Joystick: No PTZ access.");
                return false;
            }

            // A null state sends zero pan, tilt and zoom.
            if (state == null)
            {
                ptzCommand.ContinuousPanAndTilt(camera, 0, 0);
                ptzCommand.ContinuousZoom(camera, 0);
                return true;
            }

            var slowButtonPressed = state.IsButtonPressed(SlowButtonIndex);
            var fastButtonPressed = state.IsButtonPressed(FastButtonIndex);

            // Integer division truncates toward zero, so magnitudes below 10 become 0. The Y axis
            // is negated so the tilt sign is opposite to the joystick's Y sign.
            var panValue = state.X / ScaleValue;
            var tiltValue = -state.Y / ScaleValue;
            var zoomValue = state.Z / ScaleValue;

            // When both buttons are held, the fast button wins because it is checked first.
            if (fastButtonPressed)
            {
                Log.Debug("Joystick: Fast button pressed.");
                panValue *= Power;
                tiltValue *= Power;
                zoomValue *= Power;
            }
            else if (slowButtonPressed)
            {
                Log.Debug("Joystick: Slow button pressed.");
                panValue /= Power;
                tiltValue /= Power;
                zoomValue /= Power;
            }

            // Pan/tilt and zoom are sent independently, each only when its own change flag is set.
            // The method returns true whether or not anything was sent.
            if (state.IsMoveDetected)
            {
                ptzCommand.ContinuousPanAndTilt(camera, panValue, tiltValue);
                Log.Info("Joystick: PanAndTilt on camera {0}", camera.Id.Value);
            }

            if (!state.IsZoomDetected)
            {
                return true;
            }

            ptzCommand.ContinuousZoom(camera, zoomValue);
            Log.Info("Joystick: Zoom on camera {0}", camera.Id.Value);

            return true;
        }
    }
}
