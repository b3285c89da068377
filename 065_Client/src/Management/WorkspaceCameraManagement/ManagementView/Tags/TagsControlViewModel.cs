/*
 * Drives the tag tree flyout as a single instance. It builds a NodeTreeViewModel from the tag
 * cache's root nodes and mirrors later root additions and resets. It creates the new, delete and
 * rename commands and pushes them through the proxy into the static TagsCommands so XAML can reach
 * them. Going to a node, by left click, by the go-to command or after a tag change with nothing
 * pending, raises an event chosen by the node's kind and closes the flyout. The constructor's
 * order matters: initialize the cache, build the tree, then create commands that need the first
 * root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common.Flyout;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceTags;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    [SingleInstance]
    public class TagsControlViewModel : ViewModelBase, ITagsControlViewModel
    {
        #region Variables

        private readonly ITagCache tagCache;
        private readonly IFlyoutService flyoutService;

        #endregion

        #region Constructors

        /// <summary>
        /// Default public constructor, required by WPF.
        /// </summary>
        public TagsControlViewModel()
            : this(ServiceLocator.Get<ITagCache>(), new TagsCommandsProxy(), ServiceLocator.Get<IFlyoutService>())
        {
        }

        public TagsControlViewModel(
            ITagCache tagCache,
            TagsCommandsProxy tagsCommandsProxy,
            IFlyoutService flyoutService)
        {
            if (tagCache == null)
            {
                throw new ArgumentNullException(nameof(tagCache));
            }

            if (tagsCommandsProxy == null)
            {
                throw new ArgumentNullException(nameof(tagsCommandsProxy));
            }

            // Empty handlers mean the events are never null, so DoNodeAction can raise them
            // without checks.
            NoNodeSelected += delegate { };
            AllCamerasNodeSelected += delegate { };
            WarningNodeSelected += delegate { };
            CustomNodeSelected += delegate { };

            this.tagCache = tagCache;
            this.flyoutService = flyoutService;
            this.tagCache.TagsChanged += OnTagsChanged;
            // The cache is initialized before InitNodeTreeViewModel reads its RootNodes to build
            // the tree.
            this.tagCache.Initialize();

            InitNodeTreeViewModel();
            // Must follow InitNodeTreeViewModel, because CreateCommands reads RootNodes[0].
            CreateCommands(tagsCommandsProxy);            
            GoToSelectedNodeCommand = new RelayCommand(GoToSelectedNode, CanGoToSelectedNode);
            GoToNodeCommand = new RelayCommand(GoToNode, CanGoToNode);
        }

        #endregion

        #region Events

        public event EventHandler NoNodeSelected;
        public event EventHandler AllCamerasNodeSelected;
        public event EventHandler WarningNodeSelected;
        public event EventHandler<CustomNodeSelectedEventArgs> CustomNodeSelected;

        #endregion

        #region Properties

        public NodeTreeViewModel NodeViewModel
        {
            get { return Property(() => NodeViewModel); }
            private set { Property(() => NodeViewModel, value); }
        }

        public ReadOnlyObservableCollection<NodeViewModel> RootNodes
        {
            get { return NodeViewModel.RootNodeModels; }
        }

        public NodeViewModel SelectedNode
        {
            get { return NodeViewModel.SelectedNodeModel; }
        }

        public ICommand NewTagCommand { get; private set; }

        public ICommand DeleteTagCommand { get; private set; }

        public ICommand RenameTagCommand { get; private set; }

        public ICommand GoToNodeCommand { get; private set; }

        public ICommand GoToSelectedNodeCommand { get; private set; }
        #endregion

        #region Methods

        private void CreateCommands(TagsCommandsProxy tagsCommandsProxy)
        {
            // Requires at least one root node; an empty cache makes this index throw
            // ArgumentOutOfRangeException.
            NodeViewModel all = RootNodes[0];

            // Each command gets a lambda rather than a node, so it reads the selection current at
            // the moment it runs.
            NewTagCommand = new Commands.CreateTagCommand(this, () => NodeViewModel.SelectedNodeModel);
            DeleteTagCommand = new Commands.DeleteTagCommand(this, () => NodeViewModel.SelectedNodeModel, all);
            RenameTagCommand = new Commands.RenameTagCommand(this, () => NodeViewModel.SelectedNodeModel);

            // The proxy setters write the static TagsCommands, so the most recently constructed
            // instance's commands are what XAML bindings see.
            tagsCommandsProxy.NewTagCommand = NewTagCommand;
            tagsCommandsProxy.DeleteTagCommand = DeleteTagCommand;
            tagsCommandsProxy.RenameTagCommand = RenameTagCommand;
        }

        private bool CanGoToSelectedNode()
        {
            return SelectedNode != null;
        }

        private void GoToSelectedNode()
        {
            DoNodeAction(SelectedNode);
        }

        /// <summary>
        /// Accepts only left clicks on items whose DataContext is a NodeViewModel; a parameter of
        /// another type makes the cast throw.
        /// </summary>
        private static bool CanGoToNode(object parameter)
        {
            TreeViewItemClickedArgs args = (TreeViewItemClickedArgs)parameter;
            var viewModel = args.DataContext as NodeViewModel;
            return args.MouseButton == MouseButton.Left && viewModel != null;
        }

        private void GoToNode(object parameter)
        {
            TreeViewItemClickedArgs args = (TreeViewItemClickedArgs)parameter;
            DoNodeAction(args.DataContext as NodeViewModel);
        }

        private void InitNodeTreeViewModel()
        {
            NodeViewModel = new NodeTreeViewModel();
            foreach (var node in tagCache.RootNodes)
            {
                // Each root starts expanded, though a root with no children stays collapsed
                // because of the IsExpanded guard, and every root not part of device tags starts
                // selected.
                NodeViewModel.Add(new NodeViewModel(node) { IsExpanded = true, IsSelected = !node.IsPartOfDeviceTags });
            }

            tagCache.RootNodes.CollectionChanged += OnRootNodesChanged;
        }

        /// <summary>
        /// With changes pending the selection is left alone; otherwise the current node is gone to
        /// again, which raises its event again.
        /// </summary>
        private void OnTagsChanged(object sender, TagsChangedEventArgs e)
        {
            if (!e.HasPendingChanges)
            {
                GoToSelectedNode();
            }
            else
            {
                Log.Debug("OnTagsChanged: Ignored due to pending changes.");
            }
        }

        /// <summary>
        /// Only Add and Reset are handled; removals and other actions leave the tree as it is.
        /// Added roots are expanded but not selected.
        /// </summary>
        private void OnRootNodesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (Node node in e.NewItems)
                        {
                            NodeViewModel.Add(new NodeViewModel(node) { IsExpanded = true });
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    {
                        NodeViewModel.Clear();
                    }
                    break;
            }

        }

        private void DoNodeAction(NodeViewModel nodeViewModel)
        {
            if (nodeViewModel == null)
            {
                return;
            }

            // Static device-tag nodes raise no event and leave the flyout open, yet still become
            // selected below.
            if (nodeViewModel.Node.IsPartOfDeviceTags)
            {
                if (!nodeViewModel.Node.IsStatic)
                {
                    var evtArgs = new CustomNodeSelectedEventArgs(nodeViewModel.Node.Name,
                                                                  ToDeviceIds(nodeViewModel.Node.TagIds));
                    CustomNodeSelected(this, evtArgs);
                    flyoutService.RequestCloseFlyout();
                }
            }
            else if (nodeViewModel.Node is WarningGroup)
            {
                WarningNodeSelected(this, EventArgs.Empty);
                flyoutService.RequestCloseFlyout();
            }
            else
            {
                AllCamerasNodeSelected(this, EventArgs.Empty);
                flyoutService.RequestCloseFlyout();
            }
            // Reached for every non-null node, whichever branch ran above.
            nodeViewModel.IsSelected = true;

        }

        private static IEnumerable<IdDto> ToDeviceIds(IEnumerable<DeviceTagDto> deviceTags)
        {
            // Flattens each tag into one id per device; a tag with ServerId S and DeviceIds [a, b]
            // yields IdDto(S, a) and IdDto(S, b).
            return deviceTags.SelectMany(deviceTag => deviceTag.DeviceIds, (deviceTag, deviceId) => new IdDto(deviceTag.ServerId, deviceId));
        }

        #endregion
    }
}
