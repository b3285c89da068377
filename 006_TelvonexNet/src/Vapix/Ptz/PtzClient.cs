using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.DependencyInjection;

namespace Telvonex.Net.Vapix.Ptz
{
    /// <summary>
    /// Implements PTZ client
    /// </summary>
    public class PtzClient : IPtzClient
    {
        /// <summary>
        /// This is the only transport for every PTZ command, and it is shared by all requests made
        /// through this instance.
        /// </summary>
        private readonly Telvonex.Vapix.Cgi.ICgiClient cgiClient;

        /// <summary> Constructor </summary>
        public PtzClient()
            : this(ServiceResolver.Resolve<Telvonex.Vapix.Cgi.ICgiClient>())
        { }

        /// <summary> Constructor </summary>
        public PtzClient(Telvonex.Vapix.Cgi.ICgiClient cgiClient)
        {
            // The client is stored without a null check, so a null value only fails later, when
            // the first request is sent.
            this.cgiClient = cgiClient;

            // Every event gets an empty handler here so the On*Completed methods can invoke the
            // delegate without a null check. If one of these lines is removed, raising that event
            // with no subscriber throws a NullReferenceException on the thread running the
            // continuation.
            MoveCompleted += (a, e) => { };
            ZoomCompleted += (a, e) => { };
            CenterCompleted += (a, e) => { };
            ZoomToAreaCompleted += (a, e) => { };
            ContinuousPanAndTiltCompleted += (a, e) => { };
            ContinuousTraverseCompleted += (a, e) => { };
            ContinuousZoomCompleted += (a, e) => { };
            ContinuousFocusCompleted += (a, e) => { };
            GotoPresetCompleted += (a, e) => { };
            GetPresetNamesCompleted += (a, e) => { };
            RemovePresetCompleted += (a, e) => { };
            FocusCompleted += (a, e) => { };
            AutofocusCompleted += (a, e) => { };
        }

        /// <summary>Occurs when the Move request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> MoveCompleted;

        /// <summary>Occurs when the Zoom request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ZoomCompleted;

        /// <summary>Occurs when the Center request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CenterCompleted;

        /// <summary>Occurs when the ContinuousPanAndTilt request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ContinuousPanAndTiltCompleted;

        /// <summary>Occurs when the ContinuousTraverse request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ContinuousTraverseCompleted;

        /// <summary>Occurs when the ContinuousZoom request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ContinuousZoomCompleted;

        /// <summary>Occurs when the ContinuousFocus request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ContinuousFocusCompleted;

        /// <summary>Occurs when the ZoomToArea request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ZoomToAreaCompleted;

        /// <summary>Occurs when the GotoPreset request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> GotoPresetCompleted;

        /// <summary>Occurs when the GetPresetNames request completes. </summary>
        public event System.EventHandler<GetPresetNamesCompletedEventArgs> GetPresetNamesCompleted;

        /// <summary>Occurs when the RemovePreset request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> RemovePresetCompleted;

        /// <summary>Occurs when the Focus request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> FocusCompleted;

        /// <summary>Occurs when the Autofocus request completes. </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> AutofocusCompleted;


        /// <summary>Specify a camera number (1-based index) if more than one exists in the device</summary>
        public int CameraNumber
        {
            get { return this.cameraNumber; }
            set
            {
                // Zero and negative numbers are rejected because camera numbers are 1-based.
                // Camera 1 is the default and is never sent to the device.
                if (value < 1)
                {
                    throw new System.ArgumentOutOfRangeException("value", value, "1-based index, cannot be less then 1");
                }
                this.cameraNumber = value;
            }
        }
        /// <summary>
        /// Starting at 1 means MakeCgiParameters leaves out the camera parameter until a caller
        /// selects another camera.
        /// </summary>
        private int cameraNumber = 1;


        #region Asynchronous methods


        /// <summary>Moves the PTZ camera in the direction defined in the direction parameter.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="direction">Direction where to move the PTZ head</param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void MoveAsync(Telvonex.Vapix.VapixVideoSource device, PtzDirection direction, object userToken)
        {
            // The direction is turned into its CGI word before the request is built, so an
            // undefined enum value throws InvalidOperationException on the calling thread and no
            // request is sent.
            PtzRequestAsync(device, VapixApi.PtzMove, ToCgiValue(direction), OnMoveCompleted, userToken);
        }


        /// <summary>Zooms the PTZ camera by varying amounts.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="steps">Number of steps to zoom. Positive to zoom in, negative to zoom out. </param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void ZoomAsync(Telvonex.Vapix.VapixVideoSource device, int steps, object userToken)
        {
            // The step count is sent as a signed invariant-culture integer. For example, -3
            // becomes "-3" whatever the current culture is.
            PtzRequestAsync(device, VapixApi.PtzRZoom, ToCgiValue(steps), OnZoomCompleted, userToken);
        }


        /// <summary>Zooms the PTZ camera to a specific area</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="zoomArea">Coordinates for the zoom area</param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void ZoomToAreaAsync(Telvonex.Vapix.VapixVideoSource device, PtzZoomArea zoomArea, object userToken)
        {
            // ZoomToArea sends several parameters together, so it uses the overload that takes a
            // prebuilt collection instead of a single command and value.
            PtzRequestAsync(device, MakeZoomToAreaCgiParameters(zoomArea), OnZoomToAreaCompleted, userToken);
        }


        /// <summary>Move PTZ camera to a specified point in the live view.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="point">The point in the view to center on. Horizontal (X) and vertical (Y) coodinates (x=0,y=0 is top left corner of the view).</param>
        /// <param name="size">Size of the current view to use when mapping the specified point to a discrete pan/tilt action. Use the width of the view to set horizontal resolution. </param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void CenterAsync(Telvonex.Vapix.VapixVideoSource device, System.Drawing.Point point, System.Drawing.Size size, object userToken)
        {
            // The point and the view size are sent together so the device can scale the point
            // against the view. For example, point (320,240) in a 640x480 view is sent as
            // "320,240" with width 640 and height 480.
            PtzRequestAsync(device, MakeCenterCgiParameters(point, size), OnCenterCompleted, userToken);
        }


        /// <summary>Move the camera at a specified speed.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="traverseSpeed">Speed in the range from -100 to 100. Negative rotates the PTZ left, positive rotates right.</param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void ContinuousTraverseAsync(Telvonex.Vapix.VapixVideoSource device, int traverseSpeed, object userToken)
        {
            // Traverse goes through the auxiliary command, with the value written as "name:speed".
            // For example, speed -50 gives the continuous-traverse name followed by ":-50".
            PtzRequestAsync(device, VapixApi.PtzAuxiliary, VapixApi.PtzContinuousTraverse + ":" + ToCgiValue(traverseSpeed), OnContinuousTraverseCompleted, userToken);
        }


        /// <summary>Move the camera at a specified speed.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="panSpeed">Pan speed in the range from -100 to 100. Negative rotates the PTZ left, positive rotates right.</param>
        /// <param name="tiltSpeed">Tilt speed in the range from -100 to 100. Negative tilts the PTZ down, positive tilts up.</param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void ContinuousPanAndTiltAsync(Telvonex.Vapix.VapixVideoSource device, int panSpeed, int tiltSpeed, object userToken)
        {
            // Pan and tilt go into one "pan,tilt" value. For example, 30 and -10 give "30,-10".
            // The documented range of -100 to 100 is not checked here.
            PtzRequestAsync(device, VapixApi.PtzContinuousPantTilt, ToCgiValue(panSpeed) + "," + ToCgiValue(tiltSpeed), OnContinuousPanAndTiltCompleted, userToken);
        }


        /// <summary>Zooms the PTZ camera continuously at a specified speed.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="speed">Speed in the range from -100 to 100. Negative zooms out, positive zooms in.</param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void ContinuousZoomAsync(Telvonex.Vapix.VapixVideoSource device, int speed, object userToken)
        {
            // The speed is passed through unchecked, so values outside the documented range reach
            // the device as they are.
            PtzRequestAsync(device, VapixApi.PtzContinuousZoom, ToCgiValue(speed), OnContinuousZoomCompleted, userToken);
        }


        /// <summary>Focuses the PTZ camera continuously at a specified speed.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="speed">Speed in the range from -100 to 100. Negative focuses near, positive focuses far.</param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void ContinuousFocusAsync(Telvonex.Vapix.VapixVideoSource device, int speed, object userToken)
        {
            PtzRequestAsync(device, VapixApi.PtzContinuousFocus, ToCgiValue(speed), OnContinuousFocusCompleted, userToken);
        }


        /// <summary>Makes the camera move instantly to a predefined position</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="presetName">Preset name, must be an existing preset.</param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void GotoPresetAsync(Telvonex.Vapix.VapixVideoSource device, string presetName, object userToken)
        {
            // The preset name is passed as given, with no check that it exists and no check for
            // null.
            PtzRequestAsync(device, VapixApi.PtzGotoServerPresetName, presetName, OnGotoPresetCompleted, userToken);
        }


        /// <summary>Makes changes to the focus.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="steps">Steps of change. Positive to focus near, negative to focus far.</param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void FocusAsync(Telvonex.Vapix.VapixVideoSource device, int steps, object userToken)
        {
            // The sign convention for focus steps is set by the device. The value is only
            // formatted here.
            PtzRequestAsync(device, VapixApi.PtzRFocus, ToCgiValue(steps), OnFocusCompleted, userToken);
        }


        /// <summary>Sets autofocus ON or OFF.</summary>
        /// <param name="device">Device object representing the product</param>
        /// <param name="onOff">Sets autofocus ON or OFF.</param>
        /// <param name="userToken">A user-supplied state object for the request.</param>
        public void AutofocusAsync(Telvonex.Vapix.VapixVideoSource device, PtzOnOff onOff, object userToken)
        {
            // An undefined PtzOnOff value throws before any request is sent.
            PtzRequestAsync(device, VapixApi.PtzAutofocus, ToCgiValue(onOff), OnAutofocusCompleted, userToken);
        }


        /// <summary>
        /// Raises the MoveCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnMoveCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            // The delegate is never null because the constructor subscribes an empty handler. This
            // runs on whatever thread completes the continuation.
            this.MoveCompleted(this, args);
        }


        /// <summary>
        /// Raises the ZoomCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnZoomCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.ZoomCompleted(this, args);
        }


        /// <summary>
        /// Raises the CenterCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnCenterCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.CenterCompleted(this, args);
        }


        /// <summary>
        /// Raises the ContinuousPanAndTiltCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnContinuousPanAndTiltCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.ContinuousPanAndTiltCompleted(this, args);
        }


        /// <summary>
        /// Raises the ContinuousTraverseCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnContinuousTraverseCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.ContinuousTraverseCompleted(this, args);
        }


        /// <summary>
        /// Raises the ContinuousZoomCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnContinuousZoomCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.ContinuousZoomCompleted(this, args);
        }


        /// <summary>
        /// Raises the ContinuousFocusCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnContinuousFocusCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.ContinuousFocusCompleted(this, args);
        }


        /// <summary>
        /// Raises the ZoomToAreaCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnZoomToAreaCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.ZoomToAreaCompleted(this, args);
        }


        /// <summary>
        /// Raises the GotoPresetCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnGotoPresetCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.GotoPresetCompleted(this, args);
        }


        /// <summary>
        /// Raises the GetPresetNamesCompleted event
        /// </summary>
        /// <param name="names">List of preset names</param>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnGetPresetNamesCompleted(System.Collections.Generic.IList<string> names, System.Exception error, bool canceled, object userState)
        {
            // Names are passed through as given. Nothing in this class calls this method.
            var args = new GetPresetNamesCompletedEventArgs(names, error, canceled, userState);
            this.GetPresetNamesCompleted(this, args);
        }


        /// <summary>
        /// Raises the RemovePresetCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnRemovePresetCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.RemovePresetCompleted(this, args);
        }


        /// <summary>
        /// Raises the FocusCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnFocusCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.FocusCompleted(this, args);
        }


        /// <summary>
        /// Raises the AutofocusCompleted event
        /// </summary>
        /// <param name="error">Error</param>
        /// <param name="canceled">true if canceled</param>
        /// <param name="userState">User state</param>
        protected virtual void OnAutofocusCompleted(System.Exception error, bool canceled, object userState)
        {
            var args = new System.ComponentModel.AsyncCompletedEventArgs(error, canceled, userState);
            this.AutofocusCompleted(this, args);
        }


        #endregion Asynchronous methods


        /// <summary>
        /// This builds a collection with the camera parameter, when needed, plus a single
        /// command=value pair, then sends it.
        /// </summary>
        private void PtzRequestAsync(Telvonex.Vapix.VapixVideoSource device, string command, string value, System.Action<System.Exception, bool, object> completedHandler, object userToken)
        {
            System.Collections.Specialized.NameValueCollection cgiParam = MakeCgiParameters(command, value);
            PtzRequestAsync(device, cgiParam, completedHandler, userToken);
        }


        /// <summary>
        /// Cancellation is never passed to the request, so the canceled flag is always false.
        /// Failures arrive as the AggregateException from the task, not the inner exception.
        /// </summary>
        private void PtzRequestAsync(Telvonex.Vapix.VapixVideoSource device, System.Collections.Specialized.NameValueCollection cgiParameters, System.Action<System.Exception, bool, object> completedHandler, object userToken)
        {
            // The handler receives the caller's token from this wrapper as its userState.
            var state = new UserState(completedHandler, userToken);

            // The continuation runs on completion whether the request succeeded or failed. A
            // successful response body is thrown away and only the error is reported.
            cgiClient.GetStringAsync(device, VapixApi.PtzCgiPath, cgiParameters, System.Threading.CancellationToken.None)
                .ContinueWith(t =>
                {
                    // t.Exception is null on success, so the handler sees a null error.
                    completedHandler(t.Exception, false, state.UserToken);
                });
        }


        /// <summary>
        /// The center value is "x,y" with the image size sent as separate width and height
        /// parameters.
        /// </summary>
        private System.Collections.Specialized.NameValueCollection MakeCenterCgiParameters(System.Drawing.Point point, System.Drawing.Size size)
        {
            System.Collections.Specialized.NameValueCollection cgiParam = MakeCgiParameters();
            // The camera parameter, if any, was already added by MakeCgiParameters, so it comes
            // before the command.
            cgiParam.Add(VapixApi.PtzCenter, ToCgiValue(point.X) + "," + ToCgiValue(point.Y));
            cgiParam.Add(VapixApi.PtzImageWidth, ToCgiValue(size.Width));
            cgiParam.Add(VapixApi.PtzImageHeight, ToCgiValue(size.Height));
            return cgiParam;
        }


        private System.Collections.Specialized.NameValueCollection MakeZoomToAreaCgiParameters(PtzZoomArea zoomArea)
        {
            System.Collections.Specialized.NameValueCollection cgiParam = MakeCgiParameters();
            // This is one value in the form "x,y,factor". For example, center (100,50) with factor
            // 200 gives "100,50,200".
            cgiParam.Add(VapixApi.PtzZoomToArea, ToCgiValue(zoomArea.CenterPoint.X) + "," + ToCgiValue(zoomArea.CenterPoint.Y)
                + "," + ToCgiValue(zoomArea.ZoomFactor));
            // The zoom area size is sent as the image width and height, the same parameters
            // CenterAsync uses.
            cgiParam.Add(VapixApi.PtzImageWidth, ToCgiValue(zoomArea.AreaSize.Width));
            cgiParam.Add(VapixApi.PtzImageHeight, ToCgiValue(zoomArea.AreaSize.Height));
            return cgiParam;
        }


        private System.Collections.Specialized.NameValueCollection MakeCgiParameters(string command, string value)
        {
            System.Collections.Specialized.NameValueCollection cgiParam = MakeCgiParameters();
            cgiParam.Add(command, value);
            return cgiParam;
        }


        /// <summary>
        /// Every PTZ request starts from here, so the selected camera is applied to all commands.
        /// Camera 1 is left out and the device uses its default.
        /// </summary>
        private System.Collections.Specialized.NameValueCollection MakeCgiParameters()
        {
            var result = new System.Collections.Specialized.NameValueCollection();
            if (CameraNumber != 1)
            {
                // This uses the invariant culture so the number never picks up culture-specific
                // formatting.
                result.Add(VapixApi.Camera, CameraNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return result;
        }


        /// <summary>
        /// Invariant culture keeps the sign and digit format the same on every system locale.
        /// </summary>
        private static string ToCgiValue(int integerValue)
        {
            return integerValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }


        private static string ToCgiValue(uint unsignedIntegerValue)
        {
            return unsignedIntegerValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }


        private static string ToCgiValue(PtzDirection direction)
        {
            switch (direction)
            {
                case PtzDirection.Up:
                    return ("up");
                case PtzDirection.Down:
                    return ("down");
                case PtzDirection.Left:
                    return ("left");
                case PtzDirection.Right:
                    return ("right");
                case PtzDirection.UpLeft:
                    return ("upleft");
                case PtzDirection.Upright:
                    return ("upright");
                case PtzDirection.DownLeft:
                    return ("downleft");
                case PtzDirection.Downright:
                    return ("downright");
            }
            // Only reached for enum values that have no case above, such as a value cast from an
            // int.
            throw new System.InvalidOperationException("Invalid direction state");
        }


        private static string ToCgiValue(PtzOnOff onOff)
        {
            switch (onOff)
            {
                case PtzOnOff.On:
                    return ("on");
                case PtzOnOff.Off:
                    return ("off");
            }
            // Any value other than On or Off ends here.
            throw new System.InvalidOperationException("Invalid on/off state");
        }


        /// <summary>
        /// This holds the completion handler and the caller's token for one request.
        /// </summary>
        private class UserState
        {
            public UserState(System.Action<System.Exception, bool, object> completedHandler, object userToken)
            {
                this.CompletedHandler = completedHandler;
                this.UserToken = userToken;
            }

            public readonly System.Action<System.Exception, bool, object> CompletedHandler;

            /// <summary>
            /// Unlike CompletedHandler, this property can be set.
            /// </summary>
            public object UserToken { get; set; }
        }
    }
}
