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

        bool ForceOfflineHelp { get; set; }

        bool ShowOfflineHelpSplash { get; set; }

        bool UseInternalBrowserToShowHelp { get; set; }

        int ExportRequestExtensionTimeInMinutes { get; set; }

        int JoystickDeadZone { get; set; }

        int HotkeyDelayTime { get; set; }

        bool HotkeyShowViewInCell { get; set; }

        bool DeactivateJoystickMouseControl { get; set; }

        int PanSensitivity { get; set; }

        int TiltSensitivity { get; set; }

        int ZoomSensitivity { get; set; }
    }
}
