namespace Client.Configuration.Server.UserPermission.Data
{
    using System;
    using System.Windows;

    /// <summary>
    /// Data related to user CameraPrivileges.
    /// The data is presented in a DependencyObject to
    /// be able to handle object binding in to the UI.
    /// </summary>
    public class TotalUserCameraPrivilegesDO : DependencyObject, ICloneable
    {
        /// <summary>
        /// Registers the HasLiveAccess dependency property.
        /// </summary>
        public static readonly DependencyProperty HasLiveAccessProperty = DependencyProperty.Register(
            "HasLiveAccess", typeof(bool), typeof(TotalUserCameraPrivilegesDO));
        
        /// <summary>
        /// Registers the HasPlaybackAccess dependency property.
        /// </summary>
        public static readonly DependencyProperty HasPlaybackAccessProperty = DependencyProperty.Register(
            "HasPlaybackAccess", typeof(bool), typeof(TotalUserCameraPrivilegesDO));
        
        /// <summary>
        /// Registers the HasAudioInAccess dependency property.
        /// </summary>
        public static readonly DependencyProperty HasAudioInAccessProperty = DependencyProperty.Register(
            "HasAudioInAccess", typeof(bool), typeof(TotalUserCameraPrivilegesDO));
        
        /// <summary>
        /// Registers the HasAudioOutAccess dependency property.
        /// </summary>
        public static readonly DependencyProperty HasAudioOutAccessProperty = DependencyProperty.Register(
            "HasAudioOutAccess", typeof(bool), typeof(TotalUserCameraPrivilegesDO));
        
        /// <summary>
        /// Registers the HasPtzAccess dependency property.
        /// </summary>
        public static readonly DependencyProperty HasPtzAccessProperty = DependencyProperty.Register(
            "HasPtzAccess", typeof(bool), typeof(TotalUserCameraPrivilegesDO));

        /// <summary>
        /// Registers the HasManualRecordingAccess dependency property.
        /// </summary>
        public static readonly DependencyProperty HasManualRecordingAccessProperty = DependencyProperty.Register(
            "HasManualRecordingAccess", typeof(bool), typeof(TotalUserCameraPrivilegesDO));
                
        /// <summary>
        /// Registers the IsExportPrevented dependency property.
        /// </summary>
        public static readonly DependencyProperty IsExportPreventedProperty = DependencyProperty.Register(
            "IsExportPrevented", typeof(bool), typeof(TotalUserCameraPrivilegesDO));
        
        /// <summary>
        /// Registers the HasAccess dependency property.
        /// </summary>
        public static readonly DependencyProperty HasAccessProperty = DependencyProperty.Register(
            "HasAccess",
            typeof(bool),
            typeof(TotalUserCameraPrivilegesDO),
            null);

        /// <summary>
        /// Gets or sets a value indicating whether this instance has access to live stream from camera.
        /// </summary>
        public bool HasLiveAccess
        {
            get 
            { 
                // These getters cast straight to bool; this is safe because every property is
                // registered with typeof(bool), so the default is false, never null.
                return (bool)GetValue(HasLiveAccessProperty); 
            }
            set 
            { 
                SetValue(HasLiveAccessProperty, value); 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has access to playback stream from camera.
        /// </summary>
        public bool HasPlaybackAccess
        {
            get 
            { 
                return (bool)GetValue(HasPlaybackAccessProperty); 
            }
            set 
            { 
                SetValue(HasPlaybackAccessProperty, value); 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has access to audio input from camera.
        /// </summary>
        public bool HasAudioInAccess
        {
            get 
            { 
                return (bool)GetValue(HasAudioInAccessProperty); 
            }
            set 
            { 
                SetValue(HasAudioInAccessProperty, value); 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has access to audio out on camera.
        /// </summary>
        public bool HasAudioOutAccess
        {
            get 
            { 
                return (bool)GetValue(HasAudioOutAccessProperty); 
            }
            set 
            { 
                SetValue(HasAudioOutAccessProperty, value); 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has access to ptz on camera.
        /// </summary>
        public bool HasPtzAccess
        {
            get 
            { 
                return (bool)GetValue(HasPtzAccessProperty); 
            }
            set 
            { 
                SetValue(HasPtzAccessProperty, value); 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has access to manual recording.
        /// </summary>
        public bool HasManualRecordingAccess 
        { 
            get
            {
                return (bool)GetValue(HasManualRecordingAccessProperty);
            }

            set
            {
                SetValue(HasManualRecordingAccessProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether this user is prevented from exporting recordings
        /// from camera.
        /// </summary>
        public bool IsExportPrevented 
        { 
            get
            {
                return (bool)GetValue(IsExportPreventedProperty);
            }

            set
            {
                SetValue(IsExportPreventedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user has access to the camera or not.
        /// </summary>
        public bool HasAccess
        {
            get
            {
                return (bool)GetValue(HasAccessProperty);
            }

            set
            {
                SetValue(HasAccessProperty, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TotalUserCameraPrivilegesDO"/> class.
        /// </summary>
        public TotalUserCameraPrivilegesDO()
        {
            // These assignments store values equal to the registered defaults for bool, so a local
            // value is set that reads the same as the default.
            HasLiveAccess = false;
            HasPlaybackAccess = false;
            HasAudioInAccess = false;
            HasAudioOutAccess = false;
            HasPtzAccess = false;
            HasManualRecordingAccess = false;
            // HasAccess is registered with null metadata, so false here matches its default as
            // well.
            HasAccess = false;
        }

        /// <summary>
        /// Clone the object.
        /// </summary>
        /// <returns>A ICloneable of the cloned object.</returns>
        public object Clone()
        {
            // The clone copies every flag, IsExportPrevented included, although the constructor
            // never sets IsExportPrevented. Any new privilege property must be added here too, or
            // clones will silently reset it to false.
            return new TotalUserCameraPrivilegesDO
            {
                HasLiveAccess = this.HasLiveAccess,
                HasPlaybackAccess = this.HasPlaybackAccess,
                HasAudioInAccess = this.HasAudioInAccess,
                HasAudioOutAccess = this.HasAudioOutAccess,
                HasPtzAccess = this.HasPtzAccess,
                HasManualRecordingAccess = this.HasManualRecordingAccess,
                IsExportPrevented = this.IsExportPrevented,
                HasAccess = this.HasAccess
            };
        }
    }
}
