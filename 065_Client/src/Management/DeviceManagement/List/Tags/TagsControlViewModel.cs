/*
 * Drives the tag tree shown in the device list. It mirrors the tag cache's root nodes as
 * NodeViewModel items, creates the create, delete and rename tag commands and shares them through
 * TagsCommandsProxy. It also turns a chosen node into one of the selection events. Clicks arrive
 * as TreeViewItemClickedArgs through GoToNodeCommand, while GoToSelectedNodeCommand and cache
 * changes replay the current selection. Constructor order matters, because the commands need the
 * tree to be built first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Flyout;
using Client.Common.UI.UIHelpers;
using Client.Management.DeviceManagement.List.Tags.Commands;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceTags;

namespace Client.Management.DeviceManagement.List.Tags
{
    [Telvonex.Core.DependencyInjection.SingleInstance]
    public class TagsControlViewModel : ViewModelBase, ITagsControlViewModel
    {
        private readonly ITagCache tagCache;
        private readonly IFlyoutService flyoutService;

        public TagsControlViewModel(
            ITagCache tagCache,
            IFlyoutService flyoutService,
            TagsCommandsProxy tagsCommandsProxy)
        {
            this.tagCache = tagCache;
            this.flyoutService = flyoutService;

            // Subscribing before Initialize means a TagsChanged raised during initialisation is
            // not missed.
            this.tagCache.TagsChanged += this.OnTagsChanged;
            this.tagCache.Initialize();

            this.InitNodeTreeViewModel();

            this.CreateCommands(tagsCommandsProxy);

            this.GoToSelectedNodeCommand = new RelayCommand(this.GoToSelectedNode, this.CanGoToSelectedNode);
            this.GoToNodeCommand = new RelayCommand(this.GoToNode, CanGoToNode);
        }

        public event EventHandler? NoNodeSelected;

        public event EventHandler? AllCamerasNodeSelected;

        public event EventHandler? WarningNodeSelected;

        public event EventHandler<CustomNodeSelectedEventArgs>? CustomNodeSelected;

        public NodeTreeViewModel NodeViewModel
        {
            get => this.Property(() => this.NodeViewModel);
            private set => this.Property(() => this.NodeViewModel, value);
        }

        public ReadOnlyObservableCollection<NodeViewModel> RootNodes => this.NodeViewModel.RootNodeModels;

        public NodeViewModel? SelectedNode => this.NodeViewModel.SelectedNodeModel;

        public ICommand NewTagCommand
        {
            get;
            private set;
        }

        public ICommand DeleteTagCommand
        {
            get;
            private set;
        }

        public ICommand RenameTagCommand
        {
            get;
            private set;
        }

        public ICommand GoToNodeCommand
        {
            get;
            private set;
        }

        public ICommand GoToSelectedNodeCommand
        {
            get;
            private set;
        }

        private void CreateCommands(TagsCommandsProxy tagsCommandsProxy)
        {
            // Requires the tree to hold at least one root node, or the indexer throws. The first
            // root is captured once here, so later additions or a Reset do not change which node
            // DeleteTagCommand selects after a delete.
            NodeViewModel? nextNodeToSelect = this.RootNodes[0];

            this.NewTagCommand = new CreateTagCommand(this, () => this.NodeViewModel.SelectedNodeModel);
            this.DeleteTagCommand = new DeleteTagCommand(this, () => this.NodeViewModel.SelectedNodeModel, nextNodeToSelect);
            this.RenameTagCommand = new RenameTagCommand(this, () => this.NodeViewModel.SelectedNodeModel);

            // The same command instances are handed to the proxy, so anything bound through it
            // executes exactly these commands.
            tagsCommandsProxy.NewTagCommand = this.NewTagCommand;
            tagsCommandsProxy.DeleteTagCommand = this.DeleteTagCommand;
            tagsCommandsProxy.RenameTagCommand = this.RenameTagCommand;
        }

        private bool CanGoToSelectedNode()
        {
            return this.SelectedNode is not null;
        }

        private void GoToSelectedNode()
        {
            this.DoNodeAction(this.SelectedNode);
        }

        private static bool CanGoToNode(object parameter)
        {
            // The parameter must be a TreeViewItemClickedArgs, or the cast throws. Only a
            // left-button click on a node item qualifies. TreeViewItemCommandsBehavior listens to
            // the left-button-up event, so the clicks it forwards carry Left.
            TreeViewItemClickedArgs commandParameter = (TreeViewItemClickedArgs)parameter;
            return commandParameter.MouseButton == MouseButton.Left && commandParameter.DataContext is NodeViewModel;
        }

        private void GoToNode(object parameter)
        {
            TreeViewItemClickedArgs commandParameter = (TreeViewItemClickedArgs)parameter;
            this.DoNodeAction(commandParameter.DataContext as NodeViewModel);
        }

        private void InitNodeTreeViewModel()
        {
            this.NodeViewModel = new NodeTreeViewModel();
            foreach (Node node in this.tagCache.RootNodes)
            {
                // All roots start expanded. Roots outside the device-tag section also start
                // selected, while tag-section roots do not.
                this.NodeViewModel.Add(new NodeViewModel(node) { IsExpanded = true, IsSelected = !node.IsPartOfDeviceTags });
            }

            // Later changes to the cache's root collection reach the tree through
            // OnRootNodesChanged.
            this.tagCache.RootNodes.CollectionChanged += this.OnRootNodesChanged;
        }

        private void OnTagsChanged(object? sender, TagsChangedEventArgs e)
        {
            // While the cache reports pending changes the selection is left alone. Otherwise the
            // current selection is replayed, so listeners receive the node's updated tag ids.
            if (e.HasPendingChanges)
            {
                Log.Debug("OnTagsChanged: Ignored due to pending changes.");
            }
            else
            {
                this.GoToSelectedNode();
            }
        }

        private void OnRootNodesChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Reset are handled, so Remove, Replace and Move leave the tree
            // unchanged. Added nodes are expanded but, unlike the initial ones, never selected.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    foreach (Node node in e.NewItems!)
                    {
                        this.NodeViewModel.Add(new NodeViewModel(node) { IsExpanded = true });
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    this.NodeViewModel.Clear();
                    break;
            }
        }

        /// <summary>
        /// Null input does nothing. A static tag node raises no event and leaves the flyout open,
        /// but is still selected. A non-static tag node raises CustomNodeSelected with its name and
        /// device ids. Any other node raises WarningNodeSelected if it is a WarningGroup and
        /// AllCamerasNodeSelected otherwise. Each of these three cases requests the flyout to
        /// close.
        /// </summary>
        private void DoNodeAction(NodeViewModel? nodeViewModel)
        {
            if (nodeViewModel is null)
            {
                return;
            }

            if (nodeViewModel.Node.IsPartOfDeviceTags)
            {
                if (!nodeViewModel.Node.IsStatic)
                {
                    CustomNodeSelectedEventArgs customNodeSelectedEventArgs = new (nodeViewModel.Node.Name, ToDeviceIds(nodeViewModel.Node.TagIds));
                    this.CustomNodeSelected?.Invoke(this, customNodeSelectedEventArgs);
                    this.flyoutService.RequestCloseFlyout();
                }
            }
            else
            {
                if (nodeViewModel.Node is WarningGroup)
                {
                    this.WarningNodeSelected?.Invoke(this, EventArgs.Empty);
                    this.flyoutService.RequestCloseFlyout();
                }
                else
                {
                    this.AllCamerasNodeSelected?.Invoke(this, EventArgs.Empty);
                    this.flyoutService.RequestCloseFlyout();
                }
            }

            // Reached for every non-null node, so the tree selection follows the node even when no
            // event was raised.
            nodeViewModel.IsSelected = true;
        }

        private static IEnumerable<IdDto> ToDeviceIds(IEnumerable<DeviceTagDto> deviceTags)
        {
            // Flattens the per-server tags into one IdDto per device. Example: server 1 with
            // devices 5 and 7 and server 2 with device 5 gives (1,5), (1,7) and (2,5).
            return deviceTags.SelectMany(deviceTag => deviceTag.DeviceIds, (deviceTag, deviceId) => new IdDto(deviceTag.ServerId, deviceId));
        }
    }
}
