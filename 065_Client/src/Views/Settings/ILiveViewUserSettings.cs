/*
 * Live view user preferences with change notification: fill mode, PTZ selection and push-to-talk
 * behaviour, door-station audio, statistics logging, full screen and startup layout, per-key
 * volume and mute, salvo bar parameters, monitor configurations and forced stream qualities.
 * Forced quality and overlay visibility are read and written per ViewFrame through pairs of
 * methods.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Client.Common.Settings.Xml;
using Client.Views.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Views.Settings
{
    public interface ILiveViewUserSettings : INotifyPropertyChanged
    {
        FillMode FillMode { get; set; }
        bool EnableSelectionBeforeTriggerPtzMovement { get; set; }
        bool UsePushToTalkForAllDuplex { get; set; }

        int PushToTalkReleaseDelayInMilliseconds { get; set; }

        bool EnableAudioForDoorStation { get; set; }

        bool LogStreamStatistics { get; set; }

        /// <summary>
        /// The live view layout shown at start: the startup one when enabled, else the last used (-1: none).
        /// </summary>
        bool ShowAsFullScreen { get; set; }
        int LastUsedLayoutItemId { get; set; }
        int StartupLayoutItemId { get; set; }
        bool IsStartupLayoutItemEnabled { get; set; }

        /// <summary>
        /// Volume and IsMuted are keyed by a nullable int, while SalvoBarParameters uses a plain
        /// int key.
        /// </summary>
        XmlDictionary<int?, double> Volume { get; set; }
        XmlDictionary<int?, bool> IsMuted { get; set; }
        XmlDictionary<int, bool> SalvoBarParameters { get; set; }

        List<MonitorConfiguration> MonitorConfigurations { get; set; }
        List<ForcedQuality> ForcedQualities { get; set; }

        void UpdateForcedQuality(ViewFrame frame, QualityLevel quality);
        QualityLevel GetForcedQuality(ViewFrame frame);
        void UpdateShowOverlays(ViewFrame frame, bool showOverlays);
        bool GetShowOverlaysSetting(ViewFrame viewFrame);
    }
}
