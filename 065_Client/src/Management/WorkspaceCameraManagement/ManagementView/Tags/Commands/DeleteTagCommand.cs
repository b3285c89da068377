/*
 * Deletes a non-static device tag across the servers that hold it. Execution first checks server
 * availability and asks whether to continue if some servers are offline, then asks the user to
 * confirm the deletion. It then deletes the tag on the connected servers inside a progress dialog,
 * and finally selects the node given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Properties;
using System.Globalization;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceTags;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags.Commands
{
    internal class DeleteTagCommand : TagCommandBase
    {
        private readonly NodeViewModel nextNodeToSelect;
        private readonly IDeviceTagFacade deviceTagFacade;
        private readonly IProgressService progressService;

        internal DeleteTagCommand(IServerInformationService serverInformationService,
            IViewService viewService,
            ICacheService cacheService,
            ViewModelBase owner,
            Func<NodeViewModel> selectedNode,
            NodeViewModel nextNodeToSelect,
            IDeviceTagFacade deviceTagFacade,
            IProgressService progressService)
            : base(serverInformationService, viewService, cacheService, owner, selectedNode)
        {
            // nextNodeToSelect is required because it is selected after every completed deletion.
            Parameter.RequiresNotNull(nextNodeToSelect);
            this.nextNodeToSelect = nextNodeToSelect;
            this.deviceTagFacade = deviceTagFacade;
            this.progressService = progressService;
        }

        internal DeleteTagCommand(ViewModelBase owner, Func<NodeViewModel> selectedNode, NodeViewModel nextNodeToSelect)
            : this(ServiceLocator.Get<IServerInformationService>(),
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<ICacheService>(),
                owner,
                selectedNode,
                nextNodeToSelect,
                ServiceLocator.Get<IDeviceTagFacade>(),
                ServiceLocator.Get<IProgressService>())
        {
        }

        protected override bool CanExecute(NodeViewModel source)
        {
            // Enabled only when at least one server holding this tag is connected and a user
            // permission cache grants system management.
            return source != null && source.Node.IsPartOfDeviceTags && !source.Node.IsStatic && IsAnyServerAvailable(source.Node) && CanManageSystem;
        }

        protected override async Task ExecuteImplementationAsync(NodeViewModel source)
        {
            // The offline-server prompt comes before the delete confirmation, and both must return
            // true. && stops at the first refusal, so declining the first prompt never shows the
            // second.
            if (CheckServerAvailable(source.Node, false) && ShowIsAcceptedMessage(source.Node.Name))
            {
                Log.Info("ControlEvent - Deleting tag '{0}'", source.Node.Name);
                await DeleteAsync(source.Node);
                // Runs only after the awaited deletion completes; if that task faults, the
                // exception propagates and the selection does not change.
                nextNodeToSelect.IsSelected = true;
            }
        }

        private bool ShowIsAcceptedMessage(string tagName)
        {
            var message = string.Format(CultureInfo.CurrentCulture, Resources.DeleteTagCommand_Warn, tagName);
            return ViewService.ShowMessageBox(Owner, message, Resources.DeleteTagCommand_WarnTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
        }

        private Task DeleteAsync(Node targetTag)
        {
            return progressService.ShowProgressAsync(Owner,
                (model, ct) =>
                {
                    model.Title = Resources.Tag_Delete_Title;
                    model.Message = Resources.Tag_Delete;
                    model.AddErrorMessage<Exception>(Resources.Tag_Delete_Failed);

                    // Only attempt to delete tags on servers that are connected
                    IList<IdDto> idsToRemove = ToIdDtos(targetTag.TagIds)
                        .Where(tag => ServerInformationService.IsConnected((ServerId)tag.ServerId))
                        .ToList();

                    // The list may be shorter than TagIds, because connection states are read
                    // again when the work runs; a server that went offline after the prompt is
                    // left out.
                    return deviceTagFacade.DeleteAsync(idsToRemove, ct);
                });
        }

        private static IEnumerable<IdDto> ToIdDtos(IEnumerable<DeviceTagDto> tags)
        {
            // Each record pairs the tag's server id with its id value. The mapping is lazy and
            // runs when the caller enumerates it.
            return tags.Select(tag => new IdDto(tag.ServerId, tag.Id.Value));
        }
    }
}
