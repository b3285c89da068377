/*
 * Keeps live view layout choices per server: the layout item used last, the one configured for
 * startup, and whether the startup choice wins. LiveViewSettingsList finds a server's entry and
 * creates one when none exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Application.Settings.Acs
{
    [Serializable]
    [XmlRoot("LiveViewSettings")]
    public class LiveViewSettings
    {
        /// <summary>
        /// Marks that no layout item is set; both ids start with this value.
        /// </summary>
        public static readonly int NoLayoutItemId = -1;

        public LiveViewSettings()
        {
            LastUsedLayoutItemId = NoLayoutItemId;
            StartupLayoutItemId = NoLayoutItemId;
        }

        public Guid ServerId { get; set; }

        public int LastUsedLayoutItemId { get; set; }

        public int StartupLayoutItemId { get; set; }

        public bool IsStartupLayoutItemEnabled { get; set; }

        public int InitialLayoutItemId
        {
            get
            {
                // E.g. enabled with startup 7 and last used 3 yields 7; disabled yields 3, or -1
                // if nothing was stored.
                if (IsStartupLayoutItemEnabled)
                {
                    return StartupLayoutItemId;
                }
                return LastUsedLayoutItemId;
            }
        }
    }

    [Serializable]
    public class LiveViewSettingsList
    {
        public LiveViewSettingsList()
        {
            List = new List<LiveViewSettings>();
        }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Can't serialize interface list.")]
        public List<LiveViewSettings> List { get; set; }

        public LiveViewSettings GetByServerId(ServerId serverId)
        {
            Guid serverGuid = serverId;
            LiveViewSettings settings = List.FirstOrDefault(item => item.ServerId == serverGuid);
            // A missing entry is created and added, so this lookup can grow the list and later
            // calls return that same object.
            if (settings == null)
            {
                settings = new LiveViewSettings {ServerId = serverGuid};
                List.Add(settings);
            }

            return settings;
        }

        public void Add(LiveViewSettings liveViewSettings)
        {
            // No duplicate check; GetByServerId returns only the first entry for a server.
            List.Add(liveViewSettings);
        }
    }
}
