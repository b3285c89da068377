/*
 * A context-menu style command that renames a device tag on every connected server that holds it.
 * It is enabled only for a device-tag node that is not static, when at least one of its servers is
 * reachable and the user can manage the system. On execution the command refuses to run if any of
 * the tag's servers is offline. Otherwise it asks for the new name in a dialog and sends the
 * renamed tag DTOs while a progress view is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Cache;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceTags;

namespace Client.Management.DeviceManagement.List.Tags.Commands
{
    internal class RenameTagCommand : TagCommandBase
    {
        private readonly IDeviceTagFacade deviceTagFacade;
        private readonly IProgressService progressService;
        internal RenameTagCommand(IServerInformationService serverInformationService, IViewService viewService, ICacheService cacheService, ViewModelBase owner, Func<NodeViewModel> selectedNode, IDeviceTagFacade deviceTagFacade, IProgressService progressService) : base(serverInformationService, viewService, cacheService, owner, selectedNode)
        {
            this.deviceTagFacade = deviceTagFacade;
            this.progressService = progressService;
        }

        /// <summary>
        /// This convenience constructor resolves every service through `ServiceLocator` and passes
        /// them to the main constructor.
        /// </summary>
        internal RenameTagCommand(ViewModelBase owner, Func<NodeViewModel> selectedNode) : this(ServiceLocator.Get<IServerInformationService>(), ServiceLocator.Get<IViewService>(), ServiceLocator.Get<ICacheService>(), owner, selectedNode, ServiceLocator.Get<IDeviceTagFacade>(), ServiceLocator.Get<IProgressService>())
        {
        }

        protected override bool CanExecute(NodeViewModel source)
        {
            return source != null && source.Node.IsPartOfDeviceTags && !source.Node.IsStatic && IsAnyServerAvailable(source.Node) && CanManageSystem;
        }

        protected override async Task ExecuteImplementationAsync(NodeViewModel source)
        {
            // Passing `true` turns any unreachable server into an information box and an abort,
            // rather than a yes/no prompt.
            if (CheckServerAvailable(source.Node, disableInsteadOfWarning: true))
            {
                string tagName = GetNewTagName(source.Parent, source.Node.Name);
                // Null means the dialog was cancelled. A name that is empty after trimming also
                // stops the rename.
                if (string.IsNullOrEmpty(tagName))
                {
                    return;
                }

                Log.Info("ControlEvent - Renaming tag '{0}' to '{1}'", source.Node.Name, tagName);
                await RenameAsync(source.Node, tagName);
            }
        }

        private Task RenameAsync(Node targetTag, string newName)
        {
            return progressService.ShowProgressWithTelemetryAsync(Owner, UpdateProgressModelAsync, UserInteractionTelemetryResources.RenamingTag);

            async Task UpdateProgressModelAsync(IProgressViewModel model, System.Threading.CancellationToken ct)
            {
                model.Title = Resources.Tag_Rename_Title;
                model.Message = Resources.Tag_Rename;
                // The rename-failed message is registered for exceptions raised during the update.
                model.AddErrorMessage<Exception>(Resources.Tag_Rename_Failed);

                // Connection state is checked again here because it can change while the dialog is
                // open. Only tags on servers still connected are renamed and sent.
                var validTagDtos = targetTag.TagIds.Where(tag => ServerInformationService.IsConnected((ServerId)tag.ServerId)).ToList();
                foreach (var tagDto in validTagDtos)
                {
                    // These are the node's own DTO objects, so their names change before
                    // `UpdateAsync` is awaited.
                    tagDto.Name = newName;
                }

                await deviceTagFacade.UpdateAsync(validTagDtos, ct);
            }
        }

        private string GetNewTagName(NodeViewModel parent, string currentTagName)
        {
            // The dialog receives every sibling name except the tag's current name.
            var siblingTagNames = parent.Children.Where(sibling => sibling.Node.Name != currentTagName).Select(sibling => sibling.Node.Name);
            TagNameDialogViewModel dialogViewModel = new TagNameDialogViewModel(Resources.TagNameDialog_Rename, siblingTagNames) { Name = currentTagName };
            // `ShowDialog` returns a nullable bool, and only an explicit `true` accepts the name.
            if (ViewService.ShowDialog<TagNameDialog>(Owner, dialogViewModel) == true)
            {
                // Surrounding spaces are removed, so `"  Lobby "` becomes `"Lobby"`.
                return dialogViewModel.Name.Trim();
            }

            return null;
        }

    }
}
