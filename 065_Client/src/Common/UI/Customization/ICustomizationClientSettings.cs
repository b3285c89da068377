using System.ComponentModel;

namespace Client.Common.UI.Customization
{
    /// <summary>
    /// The client's customization switches (Customize page of the client configuration).
    /// </summary>
    public interface ICustomizationClientSettings : INotifyPropertyChanged
    {
        bool SendPtzStop { get; set; }

        bool JoystickBackgroundControl { get; set; }

        bool HideCameraConnectingLabel { get; set; }

        bool OpenNewsDeskOnNewClientVersion { get; set; }

        bool IsClientDebuggingEnabled { get; set; }

        bool MapCoverageAreaFlashing { get; set; }
    }
}
