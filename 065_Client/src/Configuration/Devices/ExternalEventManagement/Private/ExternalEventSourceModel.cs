/*
 * Row model for one external event source. Only IsServerConnected raises change notification.
 * GetFilterableObjects exposes the name, key, view name and server name for text filtering.
 */
using System;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Devices.ExternalEventManagement.Private
{
    public class ExternalEventSourceModel : Notifier, IFilterable
    {
        public string Name { get; set; }

        public int SourceId { get; set; }

        public string SourceKey { get; set; }

        /// <summary>
        /// Null means no view is linked, and the dialog then preselects its first entry.
        /// </summary>
        public int? ViewId { get; set; }

        public string ViewName { get; set; }

        public Guid ServerId { get; set; }

        public string ServerName { get; set; }

        public bool IsServerConnected
        {
            get { return Get<bool>(); }
            set { Set<bool>(value); }
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { Name, SourceKey, ViewName, ServerName };
        }
    }
}
