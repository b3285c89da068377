/*
 * Carries what a playback needs: a server id and a list of recording ids with an optional date.
 * The request keeps the list it is given. RecordingsList stores its values through the Notifier
 * base's Get/Set helpers, and Clone gives an independent copy of the id list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using JetBrains.Annotations;

namespace Client.Recording.Recordings
{
    public class PlaybackRequest
    {
        public PlaybackRequest(ServerId server, RecordingsList recordings)
        {
            // Only recordings is checked; server is stored without a check.
            Parameter.RequiresNotNull(recordings);
            ServerId = server;
            Recordings = recordings;
        }
        
        public ServerId ServerId { get; private set; }
        public RecordingsList Recordings { get; private set; }
    }

    public class RecordingsList : Notifier, ICloneable
    {
        public IList<int> Ids
        {
            [CanBeNull]
            get { return Get<IList<int>>(); }
            set { Set<IList<int>>(value); }
        }
        
        public DateTime? DateTime
        {
            [CanBeNull]
            get { return Get<DateTime?>(); }
            set { Set<DateTime?>(value); }
        }

        /// <summary>
        /// False for a null or empty id list.
        /// </summary>
        public bool HasRecordings => (Ids != null && Ids.Count > 0); 

        /// <summary>
        /// The ids are copied into a new List, so edits to the clone's list leave the original
        /// unchanged. A null list stays null.
        /// </summary>
        public object Clone()
        {
            return new RecordingsList()
            {
                DateTime = this.DateTime,
                Ids = this.Ids == null ? null : new List<int>(this.Ids)
            };
        }
    }
}
