namespace Client.Discovery.Private
{
    using System;
    using Client.Common.Settings.Xml;
    using WindowsClientApi.Video.CameraInstallation;

    /// <summary>
    /// What callers use of <see cref="DefaultCameraConfigurationUserSettings"/>.
    /// </summary>
    public interface IDefaultCameraConfigurationUserSettings
    {
        RecordingType RecordingType { get; set; }

        XmlNullableTimeSpan KeepForDays { get; set; }

        string Storage { get; set; }
    }
}
