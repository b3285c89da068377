/*
 * Holds one server's id, name, roles, status and address, taken from a server list entry, and lets
 * the owning code update the status and address later. Reads and writes of the status and address
 * take a shared lock. Each update raises its event synchronously on the calling thread after the
 * new value is stored. ClientCachesStarted latches once the status reaches Started.
 */
using Telvonex.ClientCommunication.Servers.SystemServer;
using Telvonex.Core.Logging;
using CA.Core;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement.Dtos;
using System;
using System.Collections.Generic;

namespace Telvonex.ClientCommunication.Servers.Private.SystemServer
{
    internal class CachedServer : ICachedServer
    {
        /// <summary>
        /// Guards serverStatusDto and uri; the other properties are set only in the constructor.
        /// </summary>
        private readonly object syncRoot = new object();

        private ServerStatusDto serverStatusDto;
        private System.Uri uri;

        public CachedServer(ListServerDto listServerDto) 
        {
            this.ServerId = (ServerId)listServerDto.ServerIdDto.ServerId;
            this.ServerRoles = listServerDto.ServerRoles;
            // Goes through the property setter, so an entry that is already Started sets
            // ClientCachesStarted at construction.
            this.ServerStatusDto = listServerDto.ServerStatusDto;
            this.Uri = listServerDto.Uri;
            this.Name = listServerDto.Name;
        }

        public event EventHandler<ServerStatusChangedEventArgs> ServerStatusChanged;
        public event EventHandler ServerUriChanged;

        public ServerId ServerId { get; private set; }

        public string Name { get; private set; }

        public HashSet<ServerRoleDto> ServerRoles { get; private set; }

        public bool ClientCachesStarted { get; private set; }

        public ServerStatusDto ServerStatusDto
        {
            get { lock (syncRoot) { return serverStatusDto; } }
            private set { lock (syncRoot) {
                    if (value == ServerStatusDto.Started)
                    {
                        // Never reset to false, so it stays true after the status later moves away
                        // from Started.
                        this.ClientCachesStarted = true;
                    }
                    serverStatusDto = value;
                } }
        }

        public Uri Uri
        {
            get { lock (syncRoot) { return uri; } }
            private set { lock (syncRoot) { uri = value; }}
        }

        internal void UpdateStatus(ServerStatusDto newStatus)
        {
            // The old status is read first so the event can report both values; the event fires
            // even when the new status equals the old one.
            var oldStatus = ServerStatusDto;
            ServerStatusDto = newStatus;
            OnServerStatusChangedEvent(oldStatus, newStatus);
        }

        internal void UpdateUri(Uri newUri)
        {
            Uri = newUri;
            RaiseServerUriChangedEvent();
        }

        protected virtual void OnServerStatusChangedEvent(ServerStatusDto oldStatus, ServerStatusDto newStatus)
        {
            RaiseEvent(ServerStatusChanged, new ServerStatusChangedEventArgs(oldStatus, newStatus));
        }

        private void RaiseServerUriChangedEvent()
        {
            RaiseEvent(ServerUriChanged, EventArgs.Empty);
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            if (eventHandler != null)
            {
                // Handlers run on the caller's thread, outside the lock.
                eventHandler(this, eventArgs);
            }
        }

        private void RaiseEvent(EventHandler eventHandler, EventArgs eventArgs)
        {
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }

    }
}
