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
    }
}
