/*
 * Turns a jog-shuttle step into a continuous PTZ traverse speed for a camera. It returns false
 * without sending any command when the camera has no PTZ access or no traverse capability.
 */
namespace Client.Application.Hotkeys.Private
{
    using System;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Client.Common.Cameras.Data;
    using Client.LiveView.Ptz;
    using Client.LiveView.Ptz.Private;

    public static class JogShuttleControl
    {
        private const int MaxTraverseSpeed = 100;
        private const int MaxJogShuttleMoveRight = 7;
        private const int MaxJogShuttleMoveLeft = 8;

        public static bool HandleMovement(int step, CameraModel camera)
        {
             // The service is resolved through the service locator on each call.
             var ptzCommandService = ServiceLocator.Get<IPtzCommandService>();
             if (!ptzCommandService.HasPtzAccess(camera))
             {
                  Log.Info("JogShuttleControl: No PTZ access.");
                  return false;
             }
             if (!camera.Capabilities.HasTraverse)
             {
                  Log.Info("JogShuttleControl: No Traverse capabilities on this camera.");
                  return false;
             }

            var speed = 0;

            // Worked numbers: to the right, Math.Round(100/7.0) is 14, so step 3 gives 42, and
            // step 7 is set to exactly 100 instead of 98. To the left, Math.Round(12.5) uses
            // banker's rounding and gives 12, so step -4 gives -48 and step -8 gives -100. Step 0
            // takes the left branch and gives speed 0.
            if (step > 0)
            {
                if (step == MaxJogShuttleMoveRight)
                {
                    speed = MaxTraverseSpeed;
                }
                else
                {
                    speed = step * (int)Math.Round(MaxTraverseSpeed / (double)MaxJogShuttleMoveRight);
                }
            }
            else
            {
                if (step == -MaxJogShuttleMoveLeft)
                {
                    speed = -MaxTraverseSpeed;
                }
                else
                {
                    speed = step * (int)Math.Round(MaxTraverseSpeed / (double)MaxJogShuttleMoveLeft);
                }
            }

            ptzCommandService.ContinuousTraverse(camera, speed);

            return true;
        }
    }
}
