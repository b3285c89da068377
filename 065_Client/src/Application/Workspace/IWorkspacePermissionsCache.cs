/*
 * Exposes current and total user permissions as TotalUserPermissionsDto, with a change event for
 * each, a flushed flag and a parameterless Start.
 */
using System;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Application.Workspace
{
    public interface IWorkspacePermissionsCache
    {
        event EventHandler CurrentPermissionsChanged;

        event EventHandler TotalPermissionsChanged;

        TotalUserPermissionsDto CurrentPermissions { get; }

        TotalUserPermissionsDto TotalPermissions { get; }

        bool IsPermissionsFlushed { get; }

        void Start();
    }
}
