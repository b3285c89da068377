namespace Client.Configuration.Discovery
{
    using Telvonex.Core.DependencyInjection;
    using Client.Common.Settings;
    using Client.Common.Settings.Xml;
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// What callers use of <see cref="DefaultCameraConfigurationUserSettings"/>.
    /// </summary>
    public interface IDefaultCameraConfigurationUserSettings
    {
        bool UseContinuousRecording { get; set; }

        bool UseMotionRecording { get; set; }

        bool UseObjectRecording { get; set; }

        bool UseMotionMobileNotification { get; set; }

        bool UseMotionRaiseAlarm { get; set; }

        bool UseObjectMobileNotification { get; set; }

        bool UseObjectRaiseAlarm { get; set; }

        bool UseImageHealthBlockedRaiseAlarm { get; set; }

        bool UseImageHealthBlockedMobileNotification { get; set; }

        bool UseImageHealthRedirectedRaiseAlarm { get; set; }

        bool UseImageHealthRedirectedMobileNotification { get; set; }

        bool UseImageHealthBlurredRaiseAlarm { get; set; }

        bool UseImageHealthBlurredMobileNotification { get; set; }

        bool UseImageHealthUnderexposedRaiseAlarm { get; set; }

        bool UseImageHealthUnderexposedMobileNotification { get; set; }

        XmlNullableTimeSpan KeepForDays { get; set; }

        string Storage { get; set; }

        int HttpsOptions { get; set; }
    }
}
