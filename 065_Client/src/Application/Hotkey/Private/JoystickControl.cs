/*
 * Turns one joystick state into continuous PTZ commands for a camera through the located PTZ
 * service. A null state means stop, so zero pan, tilt and zoom are sent. Otherwise the raw axes
 * are divided by ScaleValue, with Y negated for tilt, and pan/tilt and zoom are each sent only
 * when their detection flag is set. The result is false only when the camera has no PTZ access,
 * which lets callers drop the camera they are tracking. Commands are not awaited; CrashOnFaulted
 * is attached to each one.
 */
using System.Threading;

using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;

using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;

namespace Client.Application.Hotkey.Private
{
    public static class JoystickControl
    {
        /// <summary>
        /// Divisor from raw axis value to PTZ speed; integer division truncates toward zero, so raw
        /// 25 gives 2 and raw -9 gives 0.
        /// </summary>
        private const int ScaleValue = 10;
        
        public static bool HandleMovement(TelvonexJoystickState state, CameraModel camera)
        {
            IPtzService service = ServiceLocator.Get<IPtzService>();

            // Access is checked before the null-state branch, so even a stop request is not sent
            // to a camera without PTZ access, and the call reports false.
            if (!service.HasPtzAccess(camera))
            {
                Log.Info($"Joystick: No PTZ access on {camera}");
                return false;
            }
            
            if (state == null)
            {
                service.TryContinuousPanAndTiltAsync(camera, 0, 0, CancellationToken.None).CrashOnFaulted();
                service.TryContinuousZoomAsync(camera, 0, CancellationToken.None).CrashOnFaulted();

                return true;
            }

            int pan = state.X / ScaleValue;
            // Y is divided first and then negated: raw Y = 35 gives tilt -3, and raw Y = -35 gives
            // tilt 3.
            int tilt = -1 * (state.Y / ScaleValue);
            int zoom = state.Z / ScaleValue;

            if (state.IsMoveDetected)
            {
                // We will also send on every command until device is stopped.
                service.TryContinuousPanAndTiltAsync(camera, pan, tilt, CancellationToken.None).CrashOnFaulted();
                Log.Info($"Joystick: PanAndTilt on {camera}");
            }
            
            // Zoom is handled apart from pan/tilt, so a state with only movement detected still
            // returns true here without sending any zoom command.
            if (!state.IsZoomDetected)
            {
                return true;
            }

            // We will also send on every command until device is stopped.
            service.TryContinuousZoomAsync(camera, zoom, CancellationToken.None).CrashOnFaulted();
            Log.Info($"Joystick: Zoom on {camera}");

            return true;
        }
    }
}
