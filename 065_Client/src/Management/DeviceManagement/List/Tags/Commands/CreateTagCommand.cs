/*
 * Creates a new device tag from the tag tree. CanExecute allows it only on a static node inside
 * the device-tag section, and only when CanManageSystem holds. Execution asks for a name through
 * TagNameDialog, then sends one creation request per connected server inside a progress dialog.
 * The names of the selected node's children seed both the default name and the duplicate check. An
 * empty or unconfirmed name stops the flow before any server call.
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
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceTags;

namespace Client.Management.DeviceManagement.List.Tags.Commands
{
    internal class CreateTagCommand : TagCommandBase
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IDeviceTagFacade deviceTagFacade;
        private readonly IProgressService progressService;

        internal CreateTagCommand(
            IServerInformationService serverInformationService,
            IViewService viewService,
            ICacheService cacheService,
            ViewModelBase owner,
            Func<NodeViewModel?> selectedNode,
            IDeviceTagFacade deviceTagFacade,
            IProgressService progressService)
            : base(serverInformationService, viewService, cacheService, owner, selectedNode)
        {
            this.serverInformationService = serverInformationService;
            this.deviceTagFacade = deviceTagFacade;
            this.progressService = progressService;
        }

        internal CreateTagCommand(
            ViewModelBase owner,
            Func<NodeViewModel?> selectedNode)
            : this(
                ServiceLocator.Get<IServerInformationService>(),
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<ICacheService>(),
                owner,
                selectedNode,
                ServiceLocator.Get<IDeviceTagFacade>(),
                ServiceLocator.Get<IProgressService>())
        {
        }

        /// <summary>
        /// Unlike deletion, this is enabled only on a static device-tag node, and that node's
        /// children supply the names treated as already taken.
        /// </summary>
        protected override bool CanExecute(NodeViewModel? source)
        {
            return source is not null
                && source.Node.IsPartOfDeviceTags
                && source.Node.IsStatic
                && this.CanManageSystem;
        }

        protected override async Task ExecuteImplementationAsync(NodeViewModel? source)
        {
            // Assumes source is not null. The query is deferred, so the children's names are read
            // again each time the sequence is enumerated, first by GetUniqueName and then by the
            // dialog view model.
            IEnumerable<string> existingNames = source!.Children
                .Select(child => child.Node.Name);

            string? name = this.GetNewTagName(existingNames);
            // Null means the dialog was not confirmed. An empty string results when the entered
            // name trims to nothing. Both end the command without contacting any server.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            Log.Info("ControlEvent - Creating tag '{0}'", name);
            await this.CreateAsync(name);
        }

        private Task CreateAsync(string name)
        {
            return this.progressService.ShowProgressWithTelemetryAsync(this.Owner, (model, ct) =>
            {
                model.Title = Properties.Resources.Tag_Create_Title;
                model.Message = Properties.Resources.Tag_Create;
                model.AddErrorMessage<Exception>(Properties.Resources.Tag_Create_Failed);
                // Builds one DTO per server whose state is Connected, with both nullable fields
                // null and an empty device list, so the new tag starts with no devices. Example:
                // servers 1 and 3 connected and server 2 disconnected gives two DTOs, for servers
                // 1 and 3. Server 2 gets no copy of the tag.
                IList<DeviceTagDto> tagsToCreate = this.serverInformationService.GetAllConnectionStates()
                    .Where(state => state.Value == ServerConnectionState.Connected)
                    .Select(state => state.Key)
                    .ToList()
                    .Select(serverId => new DeviceTagDto(
                            serverId,
                            null,
                            null,
                            name,
                            new List<int>()))
                    .ToList();

                return this.deviceTagFacade.CreateAsync(tagsToCreate, ct);
            }, UserInteractionTelemetryResources.CreateTag);
        }

        private string? GetNewTagName(IEnumerable<string> existingNames)
        {
            var dialogViewModel = new TagNameDialogViewModel(
                Properties.Resources.TagNameDialog_New,
                existingNames)
            {
                Name = existingNames.GetUniqueName(Properties.Resources.TagNameDialog_DefaultName),
            };

            // ShowDialog returns a nullable bool, and only true counts as confirmation. False or
            // null both fall through to return null.
            if (this.ViewService.ShowDialog<TagNameDialog>(this.Owner, dialogViewModel) == true)
            {
                // Surrounding whitespace is removed before the name is used for creation.
                return dialogViewModel.Name.Trim();
            }

            return null;
        }
    }
}
