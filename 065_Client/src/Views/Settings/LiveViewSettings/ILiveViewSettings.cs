using System.ComponentModel;

namespace Client.Views.Settings.LiveViewSettings
{
    public interface ILiveViewSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Version of the stored settings, so older saved data can be recognized.
        /// </summary>
        int Version { get; set; }

        /// <summary>
        /// display objects tracked by the ptz-autotracking feature
        /// </summary>
        bool ShowAutotrackingObjects { get; set; }

        /// <summary>
        /// display zones configured in the device side ptz-autotracking feature
        /// </summary>
        bool ShowAutotrackingZones { get; set; }

        /// <summary>
        /// Buffer length used for live view streams.
        /// </summary>
        int BufferDuration { get; set; }
    }
}
