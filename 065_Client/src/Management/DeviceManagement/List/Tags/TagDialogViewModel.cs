/*
 * Backs the dialog that lets the user either pick an existing tag or type a new tag name. The two
 * modes are not stored separately: a null SelectedNode means create-new, and both radio properties
 * read and change it. The node list is shown through a sorted default view whose first item
 * becomes the initial selection. OnOk asks the user what to do when a new name matches an existing
 * tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Contracts;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Management.DeviceManagement.List.Tags.Validators;
using System.Windows;
using CA.Core.Properties;
using Client.Properties;
using Client.Common.Telemetering;
using Telvonex.UI.Telemetry;

namespace Client.Management.DeviceManagement.List.Tags
{
    class TagDialogViewModel : DialogViewModelBase
    {
        internal TagDialogViewModel(IViewService viewService, IEnumerable<Node> nodes)
        {
            this.viewService = viewService;

            Parameter.RequiresNotNull(nodes);

            Nodes = new ObservableCollection<Node>(nodes);
            // The default view of Nodes is sorted with NodeComparer; with no nodes the current
            // item is null, so the dialog opens in create-new mode.
            var collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(Nodes);
            collectionView.CustomSort = new NodeComparer();
            collectionView.MoveCurrentToFirst();
            defaultSelectedNode = collectionView.CurrentItem as Node;
            SelectedNode = defaultSelectedNode;
            SortedNodes = collectionView;

            // The empty-name check applies only in create-new mode and only after the name was
            // edited or validation ran, so the error is not shown as soon as the dialog opens.
            RegisterValidators(() => Name, () => CreateNewTag && nameModified, new EmptyTagNameValidator());
        }

        public ObservableCollection<Node> Nodes
        {
            get => Get<ObservableCollection<Node>>();
            set => Set(value);
        }

        public ICollectionView SortedNodes
        {
            get => Get<ICollectionView>();
            set => Set(value);
        }

        public Node? SelectedNode
        {
            get => Get<Node?>();
            set 
            { 
                Set(value);
                // Refreshes all bindings, because CreateNewTag, UseExistingTag and the validation
                // state all derive from the selection.
                NotifyAllPropertiesChanged();
            }
        }

        public string Name
        {
            get => Get<string>();
            set
            {
                Set(value);
                nameModified = true;
            }
        }

        public bool CreateNewTag
        {
            get => SelectedNode == null;
            set
            {
                if (value && SelectedNode != null)
                {
                    // Remembers the selection so that switching back to existing restores it; the
                    // edit flag is reset so the empty-name error stays hidden until the user types
                    // again.
                    defaultSelectedNode = SelectedNode;
                    nameModified = false;
                    SelectedNode = null;
                }
            }
        }
        
        public bool UseExistingTag
        {
            get => SelectedNode != null;
            set
            {
                if (value && SelectedNode == null)
                {
                    // If no node was ever selected, this sets null again and the dialog stays in
                    // create-new mode.
                    SelectedNode = defaultSelectedNode;
                }
            }
        }

        public bool AnyTags => Nodes.Count > 0;

        protected override bool OnValidate()
        {
            nameModified = true;
            NotifyAllPropertiesChanged();
            return base.OnValidate();
        }

        protected override bool OnOk()
        {
            if (CreateNewTag)
            {
                var trimmedName = Name.Trim();
                // The trimmed name is compared exactly against node names. On Yes the existing tag
                // is selected and the dialog continues in existing-tag mode; on No, base.OnOk is
                // never reached.
                var existingNode = Nodes.FirstOrDefault(node => node.Name == trimmedName);
                if (existingNode != null)
                {
                    if (viewService.ShowMessageBoxWithTelemetry(this, Resources.TagCommand_TagAlreadyExists.FormatUI(trimmedName),
                        Resources.TagCommand_TagAlreadyExistsTitle, MessageBoxButton.YesNo, MessageBoxImage.Question,
                        UserInteractionTelemetryResources.TagAlreadyExists) == MessageBoxResult.Yes)
                    {
                        SelectedNode = existingNode;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return base.OnOk();
        }

        #region Private Fields

        private readonly IViewService viewService;
        private bool nameModified;
        private Node? defaultSelectedNode;

        #endregion Private Fields
    }
}
