/*
 * Event data carrying which MediaProfileType an event concerns, fixed at construction.
 */
using System;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
    public class MediaProfileEventArgs : EventArgs
    {
        public MediaProfileEventArgs(MediaProfileType type)
        {
            MediaProfileType = type;
        }

        public MediaProfileType MediaProfileType { get; }
    }
}
