/*
 * Turns PtzAction values pushed in through a binding into pan, tilt and zoom commands for a video
 * element. Each command goes to mechanical camera control, to a bound dewarp callback, or to a
 * digital PTZ service acting on the attached element. The bindable Camera property picks the
 * mechanical service through a resolved factory, and StreamController is passed on to the digital
 * service. Each action method checks mechanical support first, then dewarp, and falls back to
 * digital. After handling a non-None action, the behavior sets PtzAction back to None on the
 * dispatcher, so sending the same action again still raises a change callback.
 */
using System;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.LiveView.Ptz.Private;

namespace Client.LiveView.Ptz
{
    public class KeyboardPtzBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// OnStreamControllerChanged pushes every change into the digital PTZ service, and a
        /// cleared value is passed on as null.
        /// </summary>
        public static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register("StreamController", typeof(IStreamController), typeof(KeyboardPtzBehavior), new PropertyMetadata(OnStreamControllerChanged));

        /// <summary>
        /// Setting a new camera rebuilds the mechanical PTZ service, while setting it to null keeps
        /// the previous service.
        /// </summary>
        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register("Camera", typeof(CameraModel), typeof(KeyboardPtzBehavior), new PropertyMetadata(OnCameraDOChanged));

        /// <summary>
        /// This is two-way by default, so the reset to None written after each action can flow back
        /// to the bound source.
        /// </summary>
        public static readonly DependencyProperty PtzActionProperty =
            DependencyProperty.Register("PtzAction", typeof(PtzAction), typeof(KeyboardPtzBehavior), new FrameworkPropertyMetadata(OnPtzActionChanged) { BindsTwoWayByDefault = true });

        /// <summary>
        /// Both support flags default to false, so when neither is bound every action goes to the
        /// digital PTZ service.
        /// </summary>
        public static readonly DependencyProperty IsDewarpSupportedProperty =
            DependencyProperty.Register("IsDewarpSupported", typeof(bool), typeof(KeyboardPtzBehavior));

        public static readonly DependencyProperty IsMechanicalPtzSupportedProperty =
            DependencyProperty.Register("IsMechanicalPtzSupported", typeof(bool), typeof(KeyboardPtzBehavior));

        /// <summary>
        /// The Dewarp callbacks run only when dewarp is supported and mechanical PTZ is not, and an
        /// unset callback turns that action into a no-op.
        /// </summary>
        public static readonly DependencyProperty DewarpZoomInProperty =
          DependencyProperty.Register("DewarpZoomIn", typeof(Action), typeof(KeyboardPtzBehavior));

        public static readonly DependencyProperty DewarpZoomOutProperty =
            DependencyProperty.Register("DewarpZoomOut", typeof(Action), typeof(KeyboardPtzBehavior));

        public static readonly DependencyProperty DewarpResetZoomProperty =
          DependencyProperty.Register("DewarpResetZoom", typeof(Action), typeof(KeyboardPtzBehavior));

        public static readonly DependencyProperty DewarpPanLeftProperty =
          DependencyProperty.Register("DewarpPanLeft", typeof(Action), typeof(KeyboardPtzBehavior));

        public static readonly DependencyProperty DewarpPanRightProperty =
          DependencyProperty.Register("DewarpPanRight", typeof(Action), typeof(KeyboardPtzBehavior));

        public static readonly DependencyProperty DewarpTiltUpProperty =
          DependencyProperty.Register("DewarpTiltUp", typeof(Action), typeof(KeyboardPtzBehavior));

        public static readonly DependencyProperty DewarpTiltDownProperty =
          DependencyProperty.Register("DewarpTiltDown", typeof(Action), typeof(KeyboardPtzBehavior));

        /// <summary>
        /// This factory is resolved once in the constructor and called each time a non-null Camera
        /// is set, to produce the service for that camera.
        /// </summary>
        private readonly Func<CameraModel, IMechanicalPtzService> mechanicalPtzHotKeyServiceProvider;
        private readonly IDigitalPtzService digitalPtzService;

        /// <summary>
        /// Assigned only in OnCameraDOChanged, so the mechanical branches of the action methods
        /// rely on Camera having been set to a non-null value first.
        /// </summary>
        private IMechanicalPtzService mechanicalPtzService;

        /// <summary>
        /// Both services are resolved from the container at construction, so the behavior must be
        /// created where ServiceResolver can supply them. The digital service is initialized here
        /// and released in the Uninitialize override.
        /// </summary>
        public KeyboardPtzBehavior()
        {
            mechanicalPtzHotKeyServiceProvider = ServiceResolver.Resolve<Func<CameraModel, IMechanicalPtzService>>();

            var digitalPtzServiceProvider = ServiceResolver.Resolve<Func<IDigitalPtzService>>();
            digitalPtzService = digitalPtzServiceProvider();
            digitalPtzService.Initialize();
        }

        public Action DewarpZoomIn
        {
            get { return (Action)GetValue(DewarpZoomInProperty); }
            set { SetValue(DewarpZoomInProperty, value); }
        }

        public Action DewarpZoomOut
        {
            get { return (Action)GetValue(DewarpZoomOutProperty); }
            set { SetValue(DewarpZoomOutProperty, value); }
        }

        public Action DewarpResetZoom
        {
            get { return (Action)GetValue(DewarpResetZoomProperty); }
            set { SetValue(DewarpResetZoomProperty, value); }
        }

        public Action DewarpPanLeft
        {
            get { return (Action)GetValue(DewarpPanLeftProperty); }
            set { SetValue(DewarpPanLeftProperty, value); }
        }

        public Action DewarpPanRight
        {
            get { return (Action)GetValue(DewarpPanRightProperty); }
            set { SetValue(DewarpPanRightProperty, value); }
        }

        public Action DewarpTiltUp
        {
            get { return (Action)GetValue(DewarpTiltUpProperty); }
            set { SetValue(DewarpTiltUpProperty, value); }
        }

        public Action DewarpTiltDown
        {
            get { return (Action)GetValue(DewarpTiltDownProperty); }
            set { SetValue(DewarpTiltDownProperty, value); }
        }

        /// <summary>
        /// Gets or sets the media stream.
        /// </summary>
        public IStreamController StreamController
        {
            get { return (IStreamController)GetValue(StreamControllerProperty); }
            set { SetValue(StreamControllerProperty, value); }
        }

        public PtzAction PtzAction
        {
            get { return (PtzAction)GetValue(PtzActionProperty); }
            set { SetValue(PtzActionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the camera.
        /// </summary>
        public CameraModel Camera
        {
            get { return (CameraModel)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dewarp is supported.
        /// </summary>
        public bool IsDewarpSupported
        {
            get { return (bool)GetValue(IsDewarpSupportedProperty); }
            set { SetValue(IsDewarpSupportedProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the mechanical PTZ is supported.
        /// </summary>
        public bool IsMechanicalPtzSupported
        {
            get { return (bool)GetValue(IsMechanicalPtzSupportedProperty); }
            set { SetValue(IsMechanicalPtzSupportedProperty, value); }
        }

        /// <summary>
        /// Releases the digital PTZ service initialized in the constructor; this method does not
        /// touch the mechanical service.
        /// </summary>
        protected override void Uninitialize()
        {
            digitalPtzService.Uninitialize();
        }

        /// <summary>
        /// Maps one action to its handler. None never arrives here because OnPtzActionChanged
        /// filters it out, and any value outside the listed cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void TriggerPtzAction(PtzAction action)
        {
            switch (action)
            {
                case PtzAction.RestoreZoom:
                    RestoreZoom();
                    break;

                case PtzAction.ZoomIn:
                    ZoomIn();
                    break;

                case PtzAction.ZoomOut:
                    ZoomOut();
                    break;

                case PtzAction.PanLeft:
                    PanLeft();
                    break;

                case PtzAction.PanRight:
                    PanRight();
                    break;

                case PtzAction.TiltUp:
                    TiltUp();
                    break;

                case PtzAction.TiltDown:
                    TiltDown();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(action), action, null);
            }
        }

        /// <summary>
        /// Every action method below uses the same order: mechanical PTZ wins over dewarp, which
        /// wins over the digital fallback. A camera with both flags true therefore never uses its
        /// dewarp callback. Digital zoom acts on AssociatedObject, the element this behavior is
        /// attached to.
        /// </summary>
        private void ZoomIn()
        {
            if (IsMechanicalPtzSupported)
            {
                Log.Info("ControlEvent - Mechanical PTZ zoom in");
                mechanicalPtzService.ZoomIn();
                return;
            }

            if (IsDewarpSupported)
            {
                Log.Info("ControlEvent - Dewarp zoom in");
                DewarpZoomIn?.Invoke();
                return;
            }

            Log.Info("ControlEvent - Digital zoom in");
            digitalPtzService.ZoomIn(AssociatedObject);
        }

        private void ZoomOut()
        {
            if (IsMechanicalPtzSupported)
            {
                Log.Info("ControlEvent - Mechanical PTZ zoom out");
                mechanicalPtzService.ZoomOut();
                return;
            }

            if (IsDewarpSupported)
            {
                Log.Info("ControlEvent - Dewarp PTZ zoom out");
                DewarpZoomOut?.Invoke();
                return;
            }

            Log.Info("ControlEvent - Digital PTZ zoom out");
            digitalPtzService.ZoomOut(AssociatedObject);
        }

        /// <summary>
        /// Unlike the other digital calls, restoring digital zoom passes no element to the service.
        /// </summary>
        private void RestoreZoom()
        {
            if (IsMechanicalPtzSupported)
            {
                Log.Info("ControlEvent - Mechanical PTZ restore zoom");
                mechanicalPtzService.RestoreZoom();
                return;
            }

            if (IsDewarpSupported)
            {
                Log.Info("ControlEvent - Dewarp PTZ restore zoom");
                DewarpResetZoom?.Invoke();
                return;
            }

            Log.Info("ControlEvent - Digital PTZ restore zoom");
            digitalPtzService.RestoreZoom();
        } 

        /// <summary>
        /// For example, with IsMechanicalPtzSupported false, IsDewarpSupported true and
        /// DewarpPanLeft unset, this logs the dewarp message and does nothing else.
        /// </summary>
        private void PanLeft()
        {
            if (IsMechanicalPtzSupported)
            {
                Log.Info("ControlEvent - Mechanical PTZ pan left");
                mechanicalPtzService.PanLeft();
                return;
            }

            if (IsDewarpSupported)
            {
                Log.Info("ControlEvent - Dewarp PTZ pan left");
                DewarpPanLeft?.Invoke();
                return;
            }

            Log.Info("ControlEvent - Digital PTZ pan left");
            digitalPtzService.PanLeft(AssociatedObject);
        } 

        private void PanRight()
        {
            if (IsMechanicalPtzSupported)
            {
                Log.Info("ControlEvent - Mechanical PTZ pan right");
                mechanicalPtzService.PanRight();
                return;
            }

            if (IsDewarpSupported)
            {
                Log.Info("ControlEvent - Dewarp PTZ pan right");
                DewarpPanRight?.Invoke();
                return;
            }

            Log.Info("ControlEvent - Digital PTZ pan right");
            digitalPtzService.PanRight(AssociatedObject);
        }

        private void TiltUp()
        {
            if (IsMechanicalPtzSupported)
            {
                Log.Info("ControlEvent - Mechanical PTZ tilt up");
                mechanicalPtzService.TiltUp();
                return;
            }

            if (IsDewarpSupported)
            {
                Log.Info("ControlEvent - Dewarp PTZ tilt up");
                DewarpTiltUp?.Invoke();
                return;
            }

            Log.Info("ControlEvent - Digital PTZ tilt up");
            digitalPtzService.TiltUp(AssociatedObject);
        }

        private void TiltDown()
        {
            if (IsMechanicalPtzSupported)
            {
                Log.Info("ControlEvent - Mechanical PTZ tilt down");
                mechanicalPtzService.TiltDown();
                return;
            }

            if (IsDewarpSupported)
            {
                Log.Info("ControlEvent - Dewarp PTZ tilt down");
                DewarpTiltDown?.Invoke();
                return;
            }

            Log.Info("ControlEvent - Digital PTZ tilt down");
            digitalPtzService.TiltDown(AssociatedObject);
        } 

        #region Change handlers

        /// <summary>
        /// Forwards every change to the digital service, including clearing; the 'as' cast yields
        /// null for a cleared value.
        /// </summary>
        private static void OnStreamControllerChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var keyboardPtz = (KeyboardPtzBehavior)o;
            keyboardPtz.digitalPtzService.StreamController = args.NewValue as IStreamController;
        }

        /// <summary>
        /// A null camera is ignored, so the last mechanical service stays in place, while each
        /// non-null camera gets a fresh service from the factory.
        /// </summary>
        private static void OnCameraDOChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            if (args.NewValue == null)
                return;

            var keyboardPtz = (KeyboardPtzBehavior)o;
            keyboardPtz.mechanicalPtzService = keyboardPtz.mechanicalPtzHotKeyServiceProvider(args.NewValue as CameraModel);
        }

        /// <summary>
        /// A dependency property callback fires only when the value changes, so the reset to None
        /// below is what lets the same action trigger twice in a row. The reset itself re-enters
        /// this handler and returns at the None check.
        /// </summary>
        private static void OnPtzActionChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            if (((PtzAction)args.NewValue) == PtzAction.None)
                return;

            var behavior = (KeyboardPtzBehavior)o;
            behavior.TriggerPtzAction((PtzAction)args.NewValue);

            // "Reset" the action value. Do this later, so the binding gets some time to receive it.
            behavior.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Queued behind the current dispatcher work, so two ZoomIn requests become ZoomIn,
                // None, ZoomIn and zoom twice instead of once.
                behavior.PtzAction = PtzAction.None;
            }));
        }

        #endregion
    }
}
