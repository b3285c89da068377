/*
 * Holds what a camera can do: PTZ, traverse, focus, motion detection, microphone, speaker,
 * dewarping and tilt orientation, plus its supported video resolutions and formats. Most of these
 * are WPF dependency properties so views can bind to them. The constructor sets the defaults and
 * gives each instance its own empty collections. Clone builds a separate copy, which
 * CameraDO.UpdateObject uses to replace its Capabilities instead of sharing the source object.
 * SameAs compares two capability sets field by field.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using WindowsClientApi.Streaming.MediaStreaming.Obsolete;
using WindowsClientApi.Video.Cameras;


namespace Client.Common.Cameras.Data
{
    public class CameraCapabilitiesDO : DependencyObject, ICloneable
    {
        /// <summary>
        /// Backing field for NullCapabilities; stays null until that property is first read.
        /// </summary>
        private static CameraCapabilitiesDO nullCapabilities;

        /// <summary>
        /// Null camera capabilities
        /// </summary>
        public static CameraCapabilitiesDO NullCapabilities
        {
            get
            {
                // Created lazily on first access and then reused, so every caller gets the same
                // instance, and a change made to it is seen by every other user of
                // NullCapabilities.
                if (nullCapabilities == null)
                    nullCapabilities = new CameraCapabilitiesDO();
                return nullCapabilities;
            }
        }

        /// <summary>
        /// Initializes an instance of CameraCapabilitiesDO.
        /// </summary>
        public CameraCapabilitiesDO()
        {
            // HasTraverse and SupportsDewarp are not set here and keep the false default of their
            // bool dependency properties.
            HasPtz = false;
            HasFocus = false;
            HasMotionDetection = false;
            HasMicrophone = false;
            HasSpeaker = false;
            TiltOrientation = TiltOrientationType.NotApplicable;
            // Both collection properties are registered without metadata, so their default is
            // null. Creating them here gives each instance its own collection, which Clone and
            // SameAs rely on when they enumerate and count them without a null check.
            VideoResolutions = new ObservableCollection<string>();
            VideoFormats = new ObservableCollection<VideoFormatDto>();
        }

        #region Properties

        public TiltOrientationType TiltOrientation
        {
            get { return (TiltOrientationType)GetValue(TiltOrientationProperty); }
            set { SetValue(TiltOrientationProperty, value); }
        }

        /// <summary>
        /// Registered with null metadata, so the default is the enum type's default value until the
        /// constructor overwrites it with NotApplicable.
        /// </summary>
        public static readonly DependencyProperty TiltOrientationProperty =
            DependencyProperty.Register("TiltOrientation",
                typeof(TiltOrientationType), typeof(CameraCapabilitiesDO), null);

        /// <summary>
        /// Gets or sets whether the camera supports dewarping.
        /// </summary>
        public bool SupportsDewarp
        {
            get { return (bool)GetValue(SupportsDewarpProperty); }
            set { SetValue(SupportsDewarpProperty, value); }
        }

        public static readonly DependencyProperty SupportsDewarpProperty =
            DependencyProperty.Register("SupportsDewarp", typeof(bool), typeof(CameraCapabilitiesDO), null);

        /// <summary>
        /// The camera's lensdistortion parameters.
        /// </summary>
        public LensParametersDO LensParameters { get; set; }

        /// <summary>
        /// Gets or sets if the device has Ptz.
        /// </summary>
        public bool HasPtz
        {
            get { return (bool)GetValue(HasPtzProperty); }
            set { SetValue(HasPtzProperty, value); }
        }
        public static readonly DependencyProperty HasPtzProperty =
            DependencyProperty.Register("HasPtz", typeof(bool), typeof(CameraCapabilitiesDO), null);

        /// <summary>
        /// Gets or sets if the device has Traverse.
        /// </summary>
        public bool HasTraverse
        {
            get { return (bool)GetValue(HasTraverseProperty); }
            set { SetValue(HasTraverseProperty, value); }
        }
        public static readonly DependencyProperty HasTraverseProperty =
            DependencyProperty.Register("HasTraverse", typeof(bool), typeof(CameraCapabilitiesDO), null);

        /// <summary>
        /// Gets or sets if the device has Focus.
        /// </summary>
        public bool HasFocus
        {
            get { return (bool)GetValue(HasFocusProperty); }
            set { SetValue(HasFocusProperty, value); }
        }
        public static readonly DependencyProperty HasFocusProperty =
            DependencyProperty.Register("HasFocus", typeof(bool), typeof(CameraCapabilitiesDO), null);

        /// <summary>
        /// Gets or sets if the device has Motion detection.
        /// </summary>
        public bool HasMotionDetection
        {
            get { return (bool)GetValue(HasMotionDetectionProperty); }
            set { SetValue(HasMotionDetectionProperty, value); }
        }
        public static readonly DependencyProperty HasMotionDetectionProperty =
            DependencyProperty.Register("HasMotionDetection", typeof(bool), typeof(CameraCapabilitiesDO), null);

        /// <summary>
        /// Gets or sets if the device has a microphone.
        /// </summary>
        public bool HasMicrophone
        {
            get { return (bool)GetValue(HasMicrophoneProperty); }
            set { SetValue(HasMicrophoneProperty, value); }
        }
        public static readonly DependencyProperty HasMicrophoneProperty =
            DependencyProperty.Register("HasMicrophone", typeof(bool), typeof(CameraCapabilitiesDO), null);

        /// <summary>
        /// Gets or sets if the device has a speaker.
        /// </summary>
        public bool HasSpeaker
        {
            get { return (bool)GetValue(HasSpeakerProperty); }
            set { SetValue(HasSpeakerProperty, value); }
        }
        public static readonly DependencyProperty HasSpeakerProperty =
            DependencyProperty.Register("HasSpeaker", typeof(bool), typeof(CameraCapabilitiesDO), null);

        /// <summary>
        /// Resolutions are plain strings, and SameAs compares them in order, so the same entries in
        /// a different order count as different.
        /// </summary>
        public ObservableCollection<string> VideoResolutions
        {
            get { return (ObservableCollection<string>)GetValue(VideoResolutionsProperty); }
            set { SetValue(VideoResolutionsProperty, value); }
        }

        public static readonly DependencyProperty VideoResolutionsProperty =
            DependencyProperty.Register("VideoResolutions",
                typeof(ObservableCollection<string>), typeof(CameraCapabilitiesDO));

        public ObservableCollection<VideoFormatDto> VideoFormats
        {
            get { return (ObservableCollection<VideoFormatDto>)GetValue(VideoFormatsProperty); }
            set { SetValue(VideoFormatsProperty, value); }
        }

        public static readonly DependencyProperty VideoFormatsProperty =
            DependencyProperty.Register("VideoFormats",
                typeof(ObservableCollection<VideoFormatDto>), typeof(CameraCapabilitiesDO));
        #endregion


        #region ICloneable Members
        /// <summary>
        /// Builds a new instance, copies each capability flag and clones LensParameters so the copy
        /// owns its own lens data. The two collections are new, but the VideoFormatDto items added
        /// to them are the same objects as in the source, so editing one format object is visible
        /// through both instances.
        /// </summary>
        public object Clone()
        {

            var capabilities = new CameraCapabilitiesDO();

            capabilities.TiltOrientation = this.TiltOrientation;
            capabilities.HasPtz = this.HasPtz;
            capabilities.HasTraverse = this.HasTraverse;
            capabilities.HasFocus = this.HasFocus;
            capabilities.HasMotionDetection = this.HasMotionDetection;
            capabilities.HasMicrophone = this.HasMicrophone;
            capabilities.HasSpeaker = this.HasSpeaker;
            capabilities.TiltOrientation = this.TiltOrientation;
            capabilities.SupportsDewarp = this.SupportsDewarp;

            // A null LensParameters stays null in the copy.
            if (this.LensParameters != null)
                capabilities.LensParameters = (LensParametersDO)this.LensParameters.Clone();

            foreach (var dto in this.VideoFormats)
            {
                capabilities.VideoFormats.Add(dto);
            }

            foreach (var resolution in this.VideoResolutions)
            {
                capabilities.VideoResolutions.Add(resolution);
            }

            return capabilities;
        }
        #endregion

        /// <summary>
        /// Returns true when microphone, speaker, motion detection, dewarp support, lens parameters
        /// (where checked) and both collections match, and throws ArgumentNullException for a null
        /// argument. The cheap checks run first: a flag mismatch or a differing collection count
        /// returns false before any element is compared.
        /// </summary>
        public bool SameAs(CameraCapabilitiesDO other)
        {
            if (other == null)
                throw new ArgumentNullException("other");

            if (this.HasMicrophone != other.HasMicrophone)
                return false;
            if (this.HasSpeaker != other.HasSpeaker)
                return false;
            if (this.HasMotionDetection != other.HasMotionDetection)
                return false;
            if (this.VideoFormats.Count != other.VideoFormats.Count ||
                this.VideoResolutions.Count != other.VideoResolutions.Count)
                return false;
            if (this.SupportsDewarp != other.SupportsDewarp)
                return false;
            // Lens parameters are compared only when dewarping is supported and this instance has
            // them. If this instance's LensParameters is null, the check is skipped and the result
            // depends on the remaining fields.
            if (this.SupportsDewarp && this.LensParameters != null && !this.LensParameters.SameAs(other.LensParameters))
                return false;

            // The counts are already known to be equal here, so indexing other by i stays in
            // range. Items are compared position by position with VideoFormatDto's != operator;
            // for example, formats [A, B] against [B, A] return false at i = 0.
            for (var i = 0; i < this.VideoFormats.Count; i++)
            {
                if (this.VideoFormats[i] != other.VideoFormats[i])
                    return false;
            }
            for (var i = 0; i < this.VideoResolutions.Count; i++)
            {
                if (this.VideoResolutions[i] != other.VideoResolutions[i])
                    return false;
            }

            return true;
        }
    }
}
