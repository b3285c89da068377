/*
 * Renames a non-static device tag on all servers that hold it. Unlike delete, it refuses to run
 * while any of those servers is offline, and shows an information box instead of asking. After the
 * user enters a name that is unique among its siblings, the tag's records get the new name and are
 * sent to the tag facade inside a progress dialog.
 */
using System;
using System.Linq;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Properties;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.DeviceTags;
using TagNameDialog = Client.Management.DeviceManagement.List.Tags.TagNameDialog;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags.Commands
{
    internal class RenameTagCommand : TagCommandBase
    {
        private readonly IDeviceTagFacade deviceTagFacade;
        private readonly IProgressService progressService;

        internal RenameTagCommand(IServerInformationService serverInformationService, IViewService viewService,
                                  ICacheService cacheService, ViewModelBase owner, Func<NodeViewModel> selectedNode,
                                  IDeviceTagFacade deviceTagFacade, IProgressService progressService)
            : base(serverInformationService, viewService, cacheService, owner, selectedNode)
        {
            this.deviceTagFacade = deviceTagFacade;
            this.progressService = progressService;
        }

        internal RenameTagCommand(ViewModelBase owner, Func<NodeViewModel> selectedNode)
            : this(ServiceLocator.Get<IServerInformationService>(),
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<ICacheService>(),
                owner,
                selectedNode,
                ServiceLocator.Get<IDeviceTagFacade>(),
                ServiceLocator.Get<IProgressService>())
        {
        }

        protected override bool CanExecute(NodeViewModel source)
        {
            // Same gate as deletion: a non-static tag node, at least one connected server for it,
            // and system-management permission. Execution then applies the stricter check that all
            // servers are connected.
            return source != null && source.Node.IsPartOfDeviceTags && !source.Node.IsStatic && IsAnyServerAvailable(source.Node) && CanManageSystem;
        }

        protected override async Task ExecuteImplementationAsync(NodeViewModel source)
        {
            // Passing true means any offline server ends the command with an information message,
            // and the rename dialog never opens.
            if (CheckServerAvailable(source.Node, true))
            {
                var newName = GetNewTagName(source.Parent, source.Node.Name);
                // Null or empty means the dialog was cancelled.
                if (string.IsNullOrEmpty(newName))
                {
                    return;
                }
                Log.Info("ControlEvent - Renaming tag '{0}' to '{1}'", source.Node.Name, newName);
                await RenameAsync(source.Node, newName);
            }
        }

        private Task RenameAsync(Node targetTag, string newName)
        {
            return progressService.ShowProgressAsync(Owner,
                (model, ct) =>
                {
                    model.Title = Resources.Tag_Rename_Title;
                    model.Message = Resources.Tag_Rename;
                    model.AddErrorMessage<Exception>(Resources.Tag_Rename_Failed);

                    // Only attempt to update tags on servers that are connected
                    var dtosToUpdate = targetTag.TagIds
                        .Where(tag => ServerInformationService.IsConnected((ServerId)tag.ServerId)).ToList();

                    // These are the node's own DTO objects, not copies, and they are changed in
                    // place before the update call is made.
                    foreach (var dto in dtosToUpdate)
                    {
                        dto.Name = newName;
                    }

                    // Only records on servers still connected when the work runs are sent; a
                    // server that dropped after the earlier check is left out of the update.
                    return deviceTagFacade.UpdateAsync(dtosToUpdate, ct);
                });
        }

        private string GetNewTagName(NodeViewModel parent, string currentTagName)
        {
            // Every sibling with the current name is left out, so keeping the name unchanged
            // passes validation and still leads to an update with the same name.
            var otherTagNames = parent.Children
                .Where(sibling => sibling.Node.Name != currentTagName)
                .Select(sibling => sibling.Node.Name);

            var dlgModel = new TagNameDialogViewModel(Resources.TagNameDialog_Rename, otherTagNames)
            {
                Name = currentTagName
            };

            var result = ViewService.ShowDialog<TagNameDialog>(Owner, dlgModel);
            // Only an explicit true from the dialog returns the trimmed name; false or null
            // returns null.
            return result == true ? dlgModel.Name.Trim() : null;
        }
    }
}
