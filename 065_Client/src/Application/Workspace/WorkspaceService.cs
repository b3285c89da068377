/*
 * Lists the workspace view models by passing the request to a provider that is created only on
 * first access.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Client.Application.Workspace.Private;

namespace Client.Application.Workspace
{
    [SingleInstance]
    public class WorkspaceService : IWorkspaceService
    {
        private readonly Lazy<IWorkspaceProvider> workspaceProvider;

        public WorkspaceService(Lazy<IWorkspaceProvider> workspaceProvider)
        {
            this.workspaceProvider = workspaceProvider;
        }
        
        /// <summary>
        /// The first read creates the provider, and every read returns its current Workspaces.
        /// </summary>
        public IEnumerable<IWorkspaceControlViewModel> Workspaces => workspaceProvider.Value.Workspaces;
    }
}
