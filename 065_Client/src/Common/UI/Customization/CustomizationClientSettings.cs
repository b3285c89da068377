using System.Xml.Serialization;
using Telvonex.Core.DependencyInjection;
using Client.Common.Settings;

namespace Client.Common.UI.Customization
{
    [SingleInstance]
    [XmlRoot("Customization")]
    public class CustomizationClientSettings : ClientSettingsBase, ICustomizationClientSettings
    {
        [XmlElement("SendPtzStop")]
        [TelemetrySettingsProperty("SendPtzStop", false)]
        public bool SendPtzStop { get => Get<bool>(); set => Set(value); }

        [XmlElement("JoystickBackgroundControl")]
        [TelemetrySettingsProperty("JoystickBackgroundControl", false)]
        public bool JoystickBackgroundControl { get => Get<bool>(); set => Set(value); }

        [XmlElement("HideCameraConnectingLabel")]
        [TelemetrySettingsProperty("HideCameraConnectingLabel", false)]
        public bool HideCameraConnectingLabel { get => Get<bool>(); set => Set(value); }

        [XmlElement("OpenNewsDeskOnNewClientVersion")]
        [TelemetrySettingsProperty("OpenNewsDeskOnNewClientVersion", false)]
        public bool OpenNewsDeskOnNewClientVersion { get => Get<bool>(); set => Set(value); }

        [XmlElement("IsClientDebuggingEnabled")]
        [TelemetrySettingsProperty("IsClientDebuggingEnabled", false)]
        public bool IsClientDebuggingEnabled { get => Get<bool>(); set => Set(value); }

        [XmlElement("MapCoverageAreaFlashing")]
        [TelemetrySettingsProperty("MapCoverageAreaFlashing", false)]
        public bool MapCoverageAreaFlashing { get => Get<bool>(); set => Set(value); }

        [XmlElement("ForceOfflineHelp")]
        [TelemetrySettingsProperty("ForceOfflineHelp", false)]
        public bool ForceOfflineHelp { get => Get<bool>(); set => Set(value); }

        [XmlElement("ShowOfflineHelpSplash")]
        [TelemetrySettingsProperty("ShowOfflineHelpSplash", false)]
        public bool ShowOfflineHelpSplash { get => Get<bool>(); set => Set(value); }

        [XmlElement("UseInternalBrowserToShowHelp")]
        [TelemetrySettingsProperty("UseInternalBrowserToShowHelp", false)]
        public bool UseInternalBrowserToShowHelp { get => Get<bool>(); set => Set(value); }

        [XmlElement("ExportRequestExtensionTimeInMinutes")]
        [TelemetrySettingsProperty("ExportRequestExtensionTimeInMinutes", 0)]
        public int ExportRequestExtensionTimeInMinutes { get => Get<int>(); set => Set(value); }

        [XmlElement("JoystickDeadZone")]
        [TelemetrySettingsProperty("JoystickDeadZone", 0)]
        public int JoystickDeadZone { get => Get<int>(); set => Set(value); }

        [XmlElement("HotkeyDelayTime")]
        [TelemetrySettingsProperty("HotkeyDelayTime", 0)]
        public int HotkeyDelayTime { get => Get<int>(); set => Set(value); }

        [XmlElement("HotkeyShowViewInCell")]
        [TelemetrySettingsProperty("HotkeyShowViewInCell", false)]
        public bool HotkeyShowViewInCell { get => Get<bool>(); set => Set(value); }

        [XmlElement("DeactivateJoystickMouseControl")]
        [TelemetrySettingsProperty("DeactivateJoystickMouseControl", false)]
        public bool DeactivateJoystickMouseControl { get => Get<bool>(); set => Set(value); }

        [XmlElement("PanSensitivity")]
        [TelemetrySettingsProperty("PanSensitivity", 0)]
        public int PanSensitivity { get => Get<int>(); set => Set(value); }

        [XmlElement("TiltSensitivity")]
        [TelemetrySettingsProperty("TiltSensitivity", 0)]
        public int TiltSensitivity { get => Get<int>(); set => Set(value); }

        [XmlElement("ZoomSensitivity")]
        [TelemetrySettingsProperty("ZoomSensitivity", 0)]
        public int ZoomSensitivity { get => Get<int>(); set => Set(value); }

        /// <summary>A SpaceMouse sensitivity of 25 leaves its input unchanged.</summary>
        public override void LoadDefault()
        {
            PanSensitivity = 25;
            TiltSensitivity = 25;
            ZoomSensitivity = 25;
        }
    }
}
