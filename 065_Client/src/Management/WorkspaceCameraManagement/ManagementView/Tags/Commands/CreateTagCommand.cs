/*
 * Creates a new device tag under a static tag node. It asks the user for a name in a dialog, then,
 * inside a progress dialog, sends one tag record per connected server to the tag facade.
 * Availability also follows reconnection events, so the command is disabled while the client is
 * reconnecting or after reconnection failed. Permission checks and reading the selected node come
 * from the shared base command.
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
using Client.Common.Cache;
using Client.Common.Reconnection;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceTags;
using TagNameDialog = Client.Management.DeviceManagement.List.Tags.TagNameDialog;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags.Commands
{
    internal class CreateTagCommand : TagCommandBase
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IDeviceTagFacade deviceTagFacade;
        private readonly IProgressService progressService;
        /// <summary>
        /// Set by OnReconnectionStateChanged; starts true so the command is usable before any
        /// reconnection event arrives.
        /// </summary>
        private bool isConnected;

        internal CreateTagCommand(IServerInformationService serverInformationService,
            IReconnectionService reconnectionService,
            IViewService viewService, 
            ICacheService cacheService,
            ViewModelBase owner,
            Func<NodeViewModel> selectedNode,
            IDeviceTagFacade deviceTagFacade,
            IProgressService progressService)
            : base(serverInformationService, viewService, cacheService, owner, selectedNode)
        {
            this.serverInformationService = serverInformationService;
            this.deviceTagFacade = deviceTagFacade;
            this.progressService = progressService;
            isConnected = true;

            // This subscription is what keeps isConnected current; without it the flag would stay
            // true.
            reconnectionService.ReconnectionStateChanged += OnReconnectionStateChanged;
        }

        internal CreateTagCommand(ViewModelBase owner, Func<NodeViewModel> selectedNode)
            : this(ServiceLocator.Get<IServerInformationService>(),
                ServiceLocator.Get<IReconnectionService>(),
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
            // Tags are created only under a static node of the tag tree, whereas rename and delete
            // act only on non-static nodes.
            return isConnected && source != null && source.Node.IsPartOfDeviceTags && source.Node.IsStatic && CanManageSystem;
        }

        protected override async Task ExecuteImplementationAsync(NodeViewModel source)
        {
            // Lazy query over the current children's names. It is used both to pick a unique
            // default name and as the list of names the dialog must avoid.
            var children = source.Children.Select(child => child.Node.Name);
            var newTagName = GetNewTagName(children);
            // Null or empty means the dialog was cancelled, so nothing is logged or sent.
            if (string.IsNullOrEmpty(newTagName))
            {
                return;
            }

            Log.Info("ControlEvent - Creating tag '{0}'", newTagName);
            await CreateAsync(newTagName);
        }

        private Task CreateAsync(string name)
        {
            return progressService.ShowProgressAsync(Owner,
                (model, ct) =>
                {
                    model.Title = Resources.Tag_Create_Title;
                    model.Message = Resources.Tag_Create;
                    model.AddErrorMessage<Exception>(Resources.Tag_Create_Failed);

                    // Connection states are read when the progress work runs; if no server is
                    // Connected, the facade receives an empty list.
                    var serverIds = serverInformationService.GetAllConnectionStates()
                        .Where(state => state.Value == ServerConnectionState.Connected)
                        .Select(state => state.Key)
                        .ToList();

                    // One record per connected server: three connected servers yield three records
                    // with the same name, each with its own server id and an empty list.
                    IList<DeviceTagDto> tags = serverIds.Select(serverId =>
                            new DeviceTagDto((Guid)serverId, null, null, name, new List<int>()))
                        .ToList();

                    return deviceTagFacade.CreateAsync(tags, ct);
                });
        }

        private string GetNewTagName(IEnumerable<string> existingNames)
        {
            var vm = new TagNameDialogViewModel(Resources.TagNameDialog_New, existingNames)
            {
                Name = existingNames.GetUniqueName(Resources.TagNameDialog_DefaultName)
            };

            var result = ViewService.ShowDialog<TagNameDialog>(Owner, vm);
            // ShowDialog returns a nullable bool. Only an explicit true yields the trimmed name;
            // false or null returns null, which the caller treats as cancel.
            return result == true ? vm.Name.Trim() : null;
        }

        private void OnReconnectionStateChanged(object sender, ReconnectionStateEventArgs e)
        {
            switch (e.ReconnectionState)
            {
                // Both Reconnecting and ReconnectionFailed disable the command, and every other
                // state enables it again. The new value takes effect when WPF next requeries
                // CanExecute.
                case ReconnectionState.Reconnecting:
                case ReconnectionState.ReconnectionFailed:
                    isConnected = false;
                    break;
                default:
                    isConnected = true;
                    break;
            }
        }
    }
}
