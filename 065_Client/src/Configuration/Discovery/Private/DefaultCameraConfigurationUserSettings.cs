using Telvonex.Core.DependencyInjection;
using Client.Common.Settings;
using Client.Common.Settings.Xml;
using System;
using System.Xml.Serialization;

namespace Client.Configuration.Discovery.Private
{
    /// <summary>
    /// Default recording, alarm and notification settings for newly added cameras, stored as XML
    /// under the root element DefaultCameraConfiguration.
    /// </summary>
    [SingleInstance]
    [XmlRoot("DefaultCameraConfiguration")]
    public class DefaultCameraConfigurationUserSettings : UserSettingsBase, IDefaultCameraConfigurationUserSettings
    {
        /// <summary>
        /// XmlSerializer constructs the object first and then sets only the elements it finds.
        /// Resetting here means elements missing from an older file keep these defaults.
        /// </summary>
        public DefaultCameraConfigurationUserSettings()
        {
            ResetToDefault();
        }

        #region '  public properties  '

        /// <summary>
        /// Gets or sets the useContinuousRecording.
        /// </summary>
        /// <value>The useContinuousRecording.</value>
        [XmlElement("UseContinuousRecording")]
        [TelemetrySettingsProperty("UseContinuousRecording", true)]
        public bool UseContinuousRecording
        {
            // The second argument of each TelemetrySettingsProperty matches the value set in
            // ResetToDefault, so a default must be changed in both places.
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useMotionRecording.
        /// </summary>
        /// <value>The useMotionRecording.</value>
        [XmlElement("UseMotionRecording")]
        [TelemetrySettingsProperty("UseMotionRecording", false)]
        public bool UseMotionRecording
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the use Object Recording.
        /// </summary>
        /// <value>The use Object Recording.</value>
        [XmlElement("UseObjectRecording")]
        [TelemetrySettingsProperty("UseObjectRecording", true)]
        public bool UseObjectRecording
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useMotionMobileNotification.
        /// </summary>
        /// <value>The UseNotification.</value>
        [XmlElement("UseMotionMobileNotification")]
        [TelemetrySettingsProperty("UseMotionMobileNotification", false)]
        public bool UseMotionMobileNotification
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useMotionRaiseAlarm.
        /// </summary>
        /// <value>The useMotionRaiseAlarm.</value>
        [XmlElement("UseMotionRaiseAlarm")]
        [TelemetrySettingsProperty("UseMotionRaiseAlarm", false)]
        public bool UseMotionRaiseAlarm
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useObjectMobileNotification.
        /// </summary>
        /// <value>The UseNotification.</value>
        [XmlElement("UseObjectMobileNotification")]
        [TelemetrySettingsProperty("UseObjectMobileNotification", false)]
        public bool UseObjectMobileNotification
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useObjectRaiseAlarm.
        /// </summary>
        /// <value>The useObjectRaiseAlarm.</value>
        [XmlElement("UseObjectRaiseAlarm")]
        [TelemetrySettingsProperty("UseObjectRaiseAlarm", false)]
        public bool UseObjectRaiseAlarm
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useImageHealthBlockedRaiseAlarm.
        /// </summary>
        /// <value>The useImageHealthBlockedRaiseAlarm.</value>
        [XmlElement("UseImageHealthBlockedRaiseAlarm")]
        [TelemetrySettingsProperty("UseImageHealthBlockedRaiseAlarm", true)]
        public bool UseImageHealthBlockedRaiseAlarm
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useImageHealthBlockedMobileNotification.
        /// </summary>
        /// <value>The useImageHealthBlockedMobileNotification.</value>
        [XmlElement("UseImageHealthBlockedMobileNotification")]
        [TelemetrySettingsProperty("UseImageHealthBlockedMobileNotification", false)]
        public bool UseImageHealthBlockedMobileNotification
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useImageHealthRedirectedRaiseAlarm.
        /// </summary>
        /// <value>The useImageHealthRedirectedRaiseAlarm.</value>
        [XmlElement("UseImageHealthRedirectedRaiseAlarm")]
        [TelemetrySettingsProperty("UseImageHealthRedirectedRaiseAlarm", true)]
        public bool UseImageHealthRedirectedRaiseAlarm
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useImageHealthRedirectedMobileNotification.
        /// </summary>
        /// <value>The useImageHealthRedirectedMobileNotification.</value>
        [XmlElement("UseImageHealthRedirectedMobileNotification")]
        [TelemetrySettingsProperty("UseImageHealthRedirectedMobileNotification", false)]
        public bool UseImageHealthRedirectedMobileNotification
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useImageHealthBlurredRaiseAlarm.
        /// </summary>
        /// <value>The useImageHealthBlurredRaiseAlarm.</value>
        [XmlElement("UseImageHealthBlurredRaiseAlarm")]
        [TelemetrySettingsProperty("UseImageHealthBlurredRaiseAlarm", true)]
        public bool UseImageHealthBlurredRaiseAlarm
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the UseImageHealthBlurredMobileNotification.
        /// </summary>
        /// <value>The UseImageHealthBlurredMobileNotification.</value>
        [XmlElement("UseImageHealthBlurredMobileNotification")]
        [TelemetrySettingsProperty("UseImageHealthBlurredMobileNotification", false)]
        public bool UseImageHealthBlurredMobileNotification
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useImageHealthUnderexposedRaiseAlarm.
        /// </summary>
        /// <value>The useImageHealthUnderexposedRaiseAlarm.</value>
        [XmlElement("UseImageHealthUnderexposedRaiseAlarm")]
        [TelemetrySettingsProperty("UseImageHealthUnderexposedRaiseAlarm", true)]
        public bool UseImageHealthUnderexposedRaiseAlarm
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the useImageHealthUnderexposedMobileNotification.
        /// </summary>
        /// <value>The useImageHealthUnderexposedMobileNotification.</value>
        [XmlElement("UseImageHealthUnderexposedMobileNotification")]
        [TelemetrySettingsProperty("UseImageHealthUnderexposedMobileNotification", false)]
        public bool UseImageHealthUnderexposedMobileNotification
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the recording lifespan, i.e. for how long the recordings should be kept before they're removed.
        /// </summary>
        /// <value>The keepRecordingForDays.</value>
        [XmlElement("KeepForDays")]
        [TelemetrySettingsProperty("KeepForDays", "90.00:00:00")]
        public XmlNullableTimeSpan KeepForDays
        {
            // Despite its name, this holds a TimeSpan. The telemetry default "90.00:00:00" is the
            // d.hh:mm:ss form of the 90 days set in ResetToDefault.
            get => Get<XmlNullableTimeSpan>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets storage id in client.
        /// </summary>
        /// <value>The storage id in client.</value>
        [XmlElement("Storage")]
        public string Storage
        {
            // Storage has no telemetry attribute and defaults to null. XmlSerializer writes no
            // Storage element for a null string.
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets HttpsOptions.
        /// </summary>
        /// <value>The HttpsOptions.</value>
        [XmlElement("HttpsOptions")]
        [TelemetrySettingsProperty("HttpsOptions", 1)]
        public int HttpsOptions
        {
            // Kept as a plain int rather than an enum. The default 1 appears both here and in
            // ResetToDefault.
            get => Get<int>();
            set => Set(value);
        }

        /// <summary>
        /// The base reset runs first, so the values set in ResetToDefault are applied last and
        /// override whatever the base leaves.
        /// </summary>
        public override void LoadDefault()
        {
            base.LoadDefault();
            ResetToDefault();
        }

        /// <summary>
        /// Called from the constructor and from LoadDefault. A property left out of this method
        /// gets no default from this class.
        /// </summary>
        private void ResetToDefault()
        {
            UseContinuousRecording = true;
            UseMotionRecording = false;
            UseObjectRecording = true;
            UseMotionMobileNotification = false;
            UseMotionRaiseAlarm = false;
            UseObjectMobileNotification = false;
            UseObjectRaiseAlarm = false;
            UseImageHealthBlockedRaiseAlarm = true;
            UseImageHealthBlockedMobileNotification = false;
            UseImageHealthRedirectedRaiseAlarm = true;
            UseImageHealthRedirectedMobileNotification = false;
            UseImageHealthBlurredRaiseAlarm = true;
            UseImageHealthBlurredMobileNotification = false;
            UseImageHealthUnderexposedRaiseAlarm = true;
            UseImageHealthUnderexposedMobileNotification = false;
            // 90 days, the same value as the "90.00:00:00" telemetry default.
            KeepForDays = TimeSpan.FromDays(90);
            Storage = null;
            HttpsOptions = 1;
        }
        #endregion
    }
}
