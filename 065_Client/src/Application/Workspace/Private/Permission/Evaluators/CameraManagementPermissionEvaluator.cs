/*
 * Decides access to the camera management workspace. Recorder products are denied outright.
 * Otherwise the total permissions in the workspace permissions cache decide, and the current and
 * total parts of the AccessResult both get that same value.
 */
using Client.Application.Settings;
using CA.Core;
using CA.Core.ApplicationSettings;

using JetBrains.Annotations;

namespace Client.Application.Workspace.Private.Permission.Evaluators
{
    public class CameraManagementPermissionEvaluator : IPermissionEvaluator
    {
        private readonly IProductInformation productInformation;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IWorkspacePermissionsCache workspacePermissionsCache;

        public CameraManagementPermissionEvaluator(IProductInformation productInformation, IGeneralUserSettings generalUserSettings, IWorkspacePermissionsCache workspacePermissionsCache)
        {
            this.productInformation = productInformation;
            this.generalUserSettings = generalUserSettings;
            this.workspacePermissionsCache = workspacePermissionsCache;
        }

        public WorkspaceIdentifier WorkspaceIdentifier => WorkspaceIdentifier.CameraManagement;

        [UsedImplicitly]
        public AccessResult Evaluate()
        {
            // This check comes first, so a Recorder is denied even when the cached permissions
            // allow managing cameras.
            if (productInformation.TelvonexProduct == TelvonexProduct.Recorder)
            {
                return new AccessResult(Access.Denied, Access.Denied);
            }

            // Unlike the log evaluator, this one never consults the current permissions. For
            // example, CanManageCameras true in the totals gives Allowed for both parts.
            var result = workspacePermissionsCache.TotalPermissions.CanManageCameras ? Access.Allowed : Access.Denied;
            return new AccessResult(result, result);
        }
    }
}
