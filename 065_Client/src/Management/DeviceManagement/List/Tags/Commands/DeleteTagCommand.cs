/*
 * Deletes the selected device tag on the servers that currently hold it. CanExecute restricts it
 * to non-static nodes in the device-tag section that have an available server, and requires
 * system-management rights. Execution rechecks server availability and asks for Yes/No
 * confirmation. It then sends the delete for the tag's ids on connected servers under a progress
 * dialog, and finally selects the fallback node given at construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Cache;
using Client.Common.Telemetering;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceTags;

namespace Client.Management.DeviceManagement.List.Tags.Commands
{
    internal class DeleteTagCommand : TagCommandBase
    {
        /// <summary>
        /// Node selected once a delete finishes; the constructor rejects null.
        /// </summary>
        private readonly NodeViewModel nextNodeToSelect;
        private readonly IDeviceTagFacade deviceTagFacade;
        private readonly IProgressService progressService;

        internal DeleteTagCommand(
            IServerInformationService serverInformationService,
            IViewService viewService,
            ICacheService cacheService,
            ViewModelBase owner,
            Func<NodeViewModel?> selectedNode,
            NodeViewModel nextNodeToSelect,
            IDeviceTagFacade deviceTagFacade,
            IProgressService progressService)
            : base(serverInformationService, viewService, cacheService, owner, selectedNode)
        {
            Parameter.RequiresNotNull(nextNodeToSelect, nameof(nextNodeToSelect));

            this.nextNodeToSelect = nextNodeToSelect;
            this.deviceTagFacade = deviceTagFacade;
            this.progressService = progressService;
        }

        internal DeleteTagCommand(
            ViewModelBase owner,
            Func<NodeViewModel?> selectedNode,
            NodeViewModel nextNodeToSelect)
            : this(
                ServiceLocator.Get<IServerInformationService>(),
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<ICacheService>(),
                owner,
                selectedNode,
                nextNodeToSelect,
                ServiceLocator.Get<IDeviceTagFacade>(),
                ServiceLocator.Get<IProgressService>())
        {
        }

        /// <summary>
        /// Applies only to non-static tag nodes, the opposite of creation, and additionally needs
        /// IsAnyServerAvailable to hold for the node.
        /// </summary>
        protected override bool CanExecute(NodeViewModel? source)
        {
            return
                source is not null
                && source.Node.IsPartOfDeviceTags
                && !source.Node.IsStatic
                && this.IsAnyServerAvailable(source.Node)
                && this.CanManageSystem;
        }

        protected override async Task ExecuteImplementationAsync(NodeViewModel? source)
        {
            // The && order matters: the confirmation box is shown only if CheckServerAvailable
            // passes, so no question is asked when the delete cannot be sent.
            if (this.CheckServerAvailable(source!.Node, false) && this.ShowIsAcceptedMessage(source!.Node.Name))
            {
                Log.Info("ControlEvent - Deleting tag '{0}'", source!.Node.Name);
                await this.DeleteAsync(source.Node);
                // Runs after the progress operation's task completes and moves the tree selection
                // to the fallback node.
                this.nextNodeToSelect.IsSelected = true;
            }
        }

        private bool ShowIsAcceptedMessage(string tagName)
        {
            string text = string.Format(
                CultureInfo.CurrentCulture,
                Properties.Resources.DeleteTagCommand_Warn,
                tagName);

            // Only an explicit Yes confirms; any other result counts as refusal and nothing is
            // deleted.
            return this.ViewService.ShowMessageBoxWithTelemetry(
                this.Owner,
                text,
                Properties.Resources.DeleteTagCommand_WarnTitle,
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning,
                UserInteractionTelemetryResources.RemoveTag) == MessageBoxResult.Yes;
        }

        private Task DeleteAsync(Node targetTag)
        {
            return this.progressService.ShowProgressWithTelemetryAsync(this.Owner, (model, ct) =>
            {
                model.Title = Properties.Resources.Tag_Delete_Title;
                model.Message = Properties.Resources.Tag_Delete;
                model.AddErrorMessage<Exception>(Properties.Resources.Tag_Delete_Failed);
                // Each per-server entry of the tag becomes an IdDto, and entries on servers that
                // are not currently connected are dropped. Example: a tag on servers 1 and 2 with
                // only server 1 connected deletes only the server-1 entry.
                IList<IdDto> tagIds = ToIdDtos(targetTag.TagIds)
                    .Where(tag => this.ServerInformationService.IsConnected(tag.ServerId))
                    .ToList();

                return this.deviceTagFacade.DeleteAsync(tagIds, ct);
            }, UserInteractionTelemetryResources.RemoveTag);
        }

        private static IEnumerable<IdDto> ToIdDtos(IEnumerable<DeviceTagDto> tags)
        {
            // Every entry must carry an Id, because a null Id makes the int conversion throw
            // InvalidOperationException.
            return tags.Select(tag => new IdDto(tag.ServerId, (int)tag.Id!));
        }
    }
}
