/*
 * Holds live-view settings as plain auto-properties. Nothing here raises PropertyChanged, so
 * listeners are not told when a value is set.
 */
using System.ComponentModel;

namespace Client.Views.Settings.LiveViewSettings
{
    public class LiveViewSettings : ILiveViewSettings
    {
        #region ILiveViewSettings Members

        public int Version { get; set; }

        public bool ShowAutotrackingObjects { get; set; }

        public bool ShowAutotrackingZones { get; set; }

        public int BufferDuration { get; set; }

        #endregion ILiveViewSettings Members

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Members
    }
}
