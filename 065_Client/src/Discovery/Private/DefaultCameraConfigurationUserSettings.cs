namespace Client.Discovery.Private
{
    using System;
    using System.Xml.Serialization;
    using Telvonex.Core.DependencyInjection;
    using CA.Core.FeatureToggling;
    using Client.Common.Settings;
    using Client.Common.Settings.Xml;
    using WindowsClientApi.Video.CameraInstallation;

    /// <summary>
    /// UserSettings for global default settings when adding new devices. 
    /// User settings provide an explicit way of saving settings for an application in a user-specific way.
    /// </summary>
    [XmlRoot("DefaultCameraConfiguration")]
    [SingleInstance]
    [AcsOnly]
    public class DefaultCameraConfigurationUserSettings : UserSettingsBase, IDefaultCameraConfigurationUserSettings
    {
        /// <summary>
        /// New devices default to continuous recording kept for 90 days, with an empty
        /// storage value.
        /// </summary>
        public DefaultCameraConfigurationUserSettings()
        {
            this.RecordingType = RecordingType.Continuous;
            this.KeepForDays = TimeSpan.FromDays(90);
            this.Storage = string.Empty;
        }

        [XmlElement("RecordingType")]
        public RecordingType RecordingType
        {
            get => this.Get<RecordingType>();
            set => this.Set(value);
        }

        /// <summary>
        /// An XmlNullableTimeSpan because the value is nullable and has no direct XML form.
        /// </summary>
        [XmlElement("KeepForDays")]
        public XmlNullableTimeSpan KeepForDays
        {
            get => this.Get<XmlNullableTimeSpan>();
            set => this.Set(value);
        }

        [XmlElement("Storage")]
        public string Storage
        {
            get => this.Get<string>();
            set => this.Set(value);
        }
    }
}
