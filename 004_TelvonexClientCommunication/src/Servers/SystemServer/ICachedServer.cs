/*
 * A read-only view of one server entry: its id, name, roles, status and address, with events when
 * the status or the address changes.
 */
using System;
using System.Collections.Generic;
using WindowsClientApi.Common.ServerManagement.Dtos;

namespace Telvonex.ClientCommunication.Servers.SystemServer
{
    public interface ICachedServer
    {
        event EventHandler<ServerStatusChangedEventArgs> ServerStatusChanged;
        event EventHandler ServerUriChanged;

        ServerId ServerId { get; }
        string Name { get; }
        HashSet<ServerRoleDto> ServerRoles { get; }
        ServerStatusDto ServerStatusDto { get; }
        Uri Uri { get; }
    }
}
