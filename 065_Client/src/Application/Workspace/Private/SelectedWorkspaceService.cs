/*
 * Tracks the selected workspace, stores its identifier as the last used workspace, and raises
 * SelectedWorkspaceChanged with a flag saying whether the user caused the change. Selection is
 * lazy: the first read of SelectedWorkspace picks a startup workspace from the custom startup
 * setting or the last used one. A candidate is kept only if its evaluator grants current-server
 * access; otherwise the first workspace is used. Workspaces are compared by reference, so
 * assigning the instance already selected does nothing.
 */
namespace Client.Application.Workspace.Private
{
    using System.Linq;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    using Client.Application.Settings;
    using Client.Application.Workspace.Private.Permission;

    [SingleInstance]
    public class SelectedWorkspaceService : ISelectedWorkspaceService
    {
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IWorkspaceService workspaceService;
        private readonly IPermissionEvaluatorProvider permissionEvaluatorProvider;

        private IWorkspaceControlViewModel selectedWorkspace;
        /// <summary>
        /// Set just before a user-initiated assignment and read when the change event is raised. It
        /// is reset only after a change actually happens.
        /// </summary>
        private bool isTriggeredByUser;

        public SelectedWorkspaceService(
            IGeneralUserSettings generalUserSettings,
            IWorkspaceService workspaceService,
            IPermissionEvaluatorProvider permissionEvaluatorProvider)
        {
            this.generalUserSettings = generalUserSettings;
            this.workspaceService = workspaceService;
            this.permissionEvaluatorProvider = permissionEvaluatorProvider;

            // The empty handler keeps the event non-null, so the setter can raise it without a
            // null check.
            this.SelectedWorkspaceChanged += (param0, param1) => { return; };
        }

        public event System.EventHandler<WorkspaceChangedEventArgs> SelectedWorkspaceChanged;

        public IWorkspaceControlViewModel SelectedWorkspace
        {
            get
            {
                // The startup choice assigns the field directly. It therefore raises no change
                // event and does not update LastUsedWorkspace.
                if (this.selectedWorkspace == null)
                {
                    this.SetStartupWorkspace();
                }

                return this.selectedWorkspace;
            }

            set
            {
                // Reference comparison: reassigning the same instance raises nothing. A non-null
                // value is required, since its Identifier is stored.
                if (!ReferenceEquals(value, this.selectedWorkspace))
                {
                    this.selectedWorkspace = value;
                    this.generalUserSettings.LastUsedWorkspace = value.Identifier;

                    // Raised after the settings update, so handlers see both the new selection and
                    // the stored last-used identifier.
                    this.SelectedWorkspaceChanged(this, new WorkspaceChangedEventArgs(this.isTriggeredByUser));

                    this.isTriggeredByUser = false;
                }
            }
        }

        public WorkspaceIdentifier SelectedWorkspaceByIdentifier
        {
            get
            {
                return this.SelectedWorkspace.Identifier;
            }
        }

        public void SelectWorkspaceByUser(IWorkspaceControlViewModel newSelectedWorkspace)
        {
            // Must be set before the assignment, because the setter reads the flag when it raises
            // the event.
            this.isTriggeredByUser = true;
            this.SelectedWorkspace = newSelectedWorkspace;
        }

        public bool SelectWorkspaceByIdentifier(WorkspaceIdentifier workspaceIdentifier)
        {
            // No permission check is made here, unlike the startup path. False is returned only
            // when no workspace has the identifier.
            var workspace = this.workspaceService.Workspaces.FirstOrDefault(w => w.Identifier == workspaceIdentifier);
            if (workspace != null)
            {
                this.SelectedWorkspace = workspace;
                return true;
            }

            return false;
        }

        public bool IsSelected(IWorkspaceControlViewModel workspaceControlViewModel)
        {
            // Goes through the property, so the first call also triggers the startup selection.
            return ReferenceEquals(this.SelectedWorkspace, workspaceControlViewModel);
        }

        /// <summary>
        /// The custom startup workspace is tried when enabled, and the last used one otherwise. A
        /// candidate that is missing or not Granted becomes null. For example, a custom choice of
        /// Recordings whose evaluator returns Denied falls back to the first workspace.
        /// </summary>
        public void SetStartupWorkspace()
        {
            if (this.generalUserSettings.IsUsingCustomStartupWorkspace)
            {
                this.selectedWorkspace = this.GetWorkspace(this.generalUserSettings.CustomStartupWorkspace);
                Log.Debug(
                    "Custom startup workspace set to {0}",
                    this.selectedWorkspace == null ? WorkspaceIdentifier.Unknown : this.selectedWorkspace.Identifier);
            }
            else
            {
                this.selectedWorkspace = this.GetWorkspace(this.generalUserSettings.LastUsedWorkspace);
                Log.Debug(
                    "No custom startup workspace set, using the last used as startup {0}",
                    this.selectedWorkspace == null ? WorkspaceIdentifier.Unknown : this.selectedWorkspace.Identifier);
            }

            if (this.selectedWorkspace == null)
            {
                Log.Debug("Unable to navigate to the chosen workspace, using first workspace as fallback.");

                // This fallback is not permission-checked, and First throws if the workspace list
                // is empty.
                this.selectedWorkspace = this.workspaceService.Workspaces.First();
            }
        }

        private IWorkspaceControlViewModel GetWorkspace(string name)
        {
            var workspace = this.workspaceService.Workspaces.FirstOrDefault(w => w.Name == name);

            return this.GetWorkspace(workspace);
        }

        private IWorkspaceControlViewModel GetWorkspace(WorkspaceIdentifier identifier)
        {
            var workspace = this.workspaceService.Workspaces.FirstOrDefault(w => w.Identifier == identifier);

            return this.GetWorkspace(workspace);
        }

        /// <summary>
        /// Shared filter for the lookups above. A workspace is returned only if its Access on the
        /// selected server is Granted; Unknown and Denied both give null.
        /// </summary>
        private IWorkspaceControlViewModel GetWorkspace(IWorkspaceControlViewModel workspace)
        {
            if (workspace == null)
            {
                return null;
            }

            var permissionEvaluator = this.permissionEvaluatorProvider.GetPermissionEvaluator(workspace.Identifier);
            var result = permissionEvaluator.Evaluate();

            if (result.Access != Access.Granted)
            {
                return null;
            }

            return workspace;
        }
    }
}
