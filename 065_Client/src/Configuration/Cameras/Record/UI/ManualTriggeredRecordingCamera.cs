using Telvonex.ClientCommunication.Prism;
using Client.Common.Cameras.Data;
using System;
using System.Windows;
using Client.Common.UI.Controls.CustomToolTip;

namespace Client.Configuration.Cameras.Record.UI
{
    /// <summary>
    /// Representation of a camera stereotype to use for manual triggered recording.
    /// </summary>
    /// <seealso cref="DependencyObject" />
    public class ManualTriggeredRecordingCamera : DependencyObject
    {
        /// <summary>
        /// Identifies the <see cref="Camera"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CameraProperty = DependencyProperty.Register(nameof(Camera), typeof(CameraModel), typeof(ManualTriggeredRecordingCamera), new PropertyMetadata(HandleCameraChanged));

        /// <summary>
        /// Identifies the <see cref="Status"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(nameof(Status), typeof(RecordingStatus), typeof(ManualTriggeredRecordingCamera), new PropertyMetadata(RecordingStatus.Offline));

        /// <summary>
        /// Gets or sets the tooltip for the camera.
        /// </summary>
        /// <value>
        /// The tooltip for the camera.
        /// </value>
        public ICameraToolTipViewModel ToolTipViewModel
        {
            // Set only by HandleCameraChanged and raises no change notification, so bindings read
            // whatever value it holds when they evaluate.
            get; set;
        }

        /// <summary>
        /// Gets or sets the camera.
        /// </summary>
        /// <value>
        /// The camera object, containing information about the camera.
        /// </value>
        public CameraModel Camera
        {
            get
            {
                return (CameraModel)this.GetValue(CameraProperty);
            }

            set
            {
                this.SetValue(CameraProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public RecordingStatus Status
        {
            get
            {
                return (RecordingStatus)this.GetValue(StatusProperty);
            }

            set
            {
                this.SetValue(StatusProperty, value);
            }
        }

        /// <summary>
        /// Builds a new tooltip view model each time the camera changes, using the factory from the
        /// service locator.
        /// </summary>
        private static void HandleCameraChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ManualTriggeredRecordingCamera self = (ManualTriggeredRecordingCamera)d;
            // The factory is looked up even when the new camera is null.
            var viewModelProvider = ServiceLocator.Get<Func<CameraModel, ICameraToolTipViewModel>>();
            // When the camera is cleared, the previous tooltip view model is kept rather than
            // reset.
            if (self.Camera != null)
            {
                self.ToolTipViewModel = viewModelProvider(self.Camera);
            }
        }
    }
}
