/*
 * Event-based asynchronous PTZ control of a VAPIX video source. Every command method takes the
 * video source, its own arguments and a userToken, and has a like-named Completed event. In the
 * AsyncCompletedEventArgs pattern, that token returns as UserState, so one handler can tell
 * concurrent calls apart. Preset names use their own GetPresetNamesCompletedEventArgs type.
 * CameraNumber is a settable int held by the client rather than passed with each call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Telvonex.Vapix;
using JetBrains.Annotations;

namespace Telvonex.Net.Vapix.Ptz
{
    public interface IPtzClient
    {
        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> MoveCompleted;

        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> ZoomCompleted;

        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> CenterCompleted;

        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> ContinuousPanAndTiltCompleted;

        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> ContinuousTraverseCompleted;

        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> ContinuousZoomCompleted;

        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> ContinuousFocusCompleted;

        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> ZoomToAreaCompleted;

        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> GotoPresetCompleted;

        [PublicAPI]
        event EventHandler<GetPresetNamesCompletedEventArgs> GetPresetNamesCompleted;

        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> FocusCompleted;

        [PublicAPI]
        event EventHandler<AsyncCompletedEventArgs> AutofocusCompleted;

        /// <summary>
        /// Kept on the client, not passed per call, so set it before issuing commands that depend
        /// on it; no range check is shown here.
        /// </summary>
        int CameraNumber { get; set; }

        [PublicAPI]
        void MoveAsync(VapixVideoSource device, PtzDirection direction, object userToken);

        [PublicAPI]
        void ZoomAsync(VapixVideoSource device, int steps, object userToken);

        [PublicAPI]
        void ZoomToAreaAsync(VapixVideoSource device, PtzZoomArea zoomArea, object userToken);

        /// <summary>
        /// Takes a System.Drawing Point together with a Size, so the point and its frame dimensions
        /// travel as one request.
        /// </summary>
        [PublicAPI]
        void CenterAsync(VapixVideoSource device, Point point, Size size, object userToken);

        [PublicAPI]
        void ContinuousTraverseAsync(VapixVideoSource device, int traverseSpeed, object userToken);

        /// <summary>
        /// Pan and tilt speeds are separate ints, so a single call can drive both axes at once.
        /// </summary>
        [PublicAPI]
        void ContinuousPanAndTiltAsync(VapixVideoSource device, int panSpeed, int tiltSpeed, object userToken);

        [PublicAPI]
        void ContinuousZoomAsync(VapixVideoSource device, int speed, object userToken);

        [PublicAPI]
        void ContinuousFocusAsync(VapixVideoSource device, int speed, object userToken);

        [PublicAPI]
        void GotoPresetAsync(VapixVideoSource device, string presetName, object userToken);

        [PublicAPI]
        void FocusAsync(VapixVideoSource device, int steps, object userToken);

        /// <summary>
        /// Autofocus is switched with PtzOnOff rather than a bool.
        /// </summary>
        [PublicAPI]
        void AutofocusAsync(VapixVideoSource device, PtzOnOff onOff, object userToken);
    }
}
