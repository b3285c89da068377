namespace Client.Configuration.Application.Settings.Servers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// A named list of servers; ServerListChanged follows every change.
    /// </summary>
    public class ServerList : Collection<ServerData>
    {
        public ServerList()
        {
        }

        public ServerList(IEnumerable<ServerData> servers)
            : base(servers.ToList())
        {
        }

        public event EventHandler<EventArgs> ServerListChanged;

        public string Name { get; set; }

        public IEnumerable<ServerData> Servers => this;

        /// <summary>
        /// Replaces the entry for the same server (see <see cref="ServerData.Equals(object)"/>).
        /// </summary>
        public void Update(ServerData serverData)
        {
            var index = IndexOf(serverData);
            if (index >= 0)
            {
                SetItem(index, serverData);
            }
        }

        public void ReplaceAll(IEnumerable<ServerData> servers)
        {
            Items.Clear();
            foreach (var server in servers)
            {
                Items.Add(server);
            }

            OnServerListChanged();
        }

        public void ClearAllCredentials()
        {
            foreach (var server in Items)
            {
                server.UserName = null;
                server.Password = null;
            }

            OnServerListChanged();
        }

        protected override void InsertItem(int index, ServerData item)
        {
            base.InsertItem(index, item);
            OnServerListChanged();
        }

        protected override void SetItem(int index, ServerData item)
        {
            base.SetItem(index, item);
            OnServerListChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnServerListChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnServerListChanged();
        }

        private void OnServerListChanged()
        {
            ServerListChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
