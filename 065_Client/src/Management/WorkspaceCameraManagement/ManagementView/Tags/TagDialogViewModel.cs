/*
 * Backs the dialog that applies a tag, either an existing node picked from a sorted list or a new
 * one named by the user. Create mode is not stored: it is true whenever SelectedNode is null, and
 * the two option setters switch modes by clearing or restoring the selection. The last picked node
 * is kept so switching back restores it. The empty-name check runs only in create mode and only
 * after the name has been edited or OK has been pressed. OnOk turns a new name that matches an
 * existing tag into a choice of that tag.
 */
using CA.Core.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Management.WorkspaceCameraManagement.ManagementView.Tags.Validators;
using Client.Properties;
using WindowsClientApi.Common;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    internal class TagDialogViewModel : DialogViewModelBase
    {
        private readonly IViewService viewService;
        /// <summary>
        /// Set when Name is assigned or validation runs, and cleared on entering create mode, so
        /// the empty-name error stays hidden until the user types or presses OK.
        /// </summary>
        private bool nameModified;
        private Node defaultSelectedNode;
        
        internal TagDialogViewModel(IViewService viewService, IEnumerable<Node> nodes)
        {
            this.viewService = viewService;
            Parameter.RequiresNotNull(nodes);

            Nodes = new ObservableCollection<Node>(nodes);
            // MoveCurrentToFirst picks the first node in NodeComparer order; with no nodes
            // CurrentItem is null, so SelectedNode is null and the dialog opens in create mode.
            var sortedNodes = (ListCollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(Nodes);
            sortedNodes.CustomSort = new NodeComparer();
            sortedNodes.MoveCurrentToFirst();
            defaultSelectedNode = sortedNodes.CurrentItem as Node;
            SelectedNode = defaultSelectedNode;
            SortedNodes = sortedNodes;

            // The condition is checked at validation time, so the validator is off in use-existing
            // mode and before the name is touched.
            RegisterValidators(() => Name,
                () => CreateNewTag && nameModified,
                new EmptyTagNameValidator());
        }

        public ObservableCollection<Node> Nodes
        {
            get { return Get<ObservableCollection<Node>>("Nodes"); }
            set { Set(value); }
        }

        public ICollectionView SortedNodes
        {
            get { return Get<ICollectionView>("SortedNodes"); }
            set { Set(value); }
        }
        
        public Node SelectedNode
        {
            get { return Get<Node>("SelectedNode"); }
            set
            {
                Set(value);

                // Make sure all controls becomes enabled/disabled
                NotifyAllPropertiesChanged();
            }
        }

        public string Name
        {
            get { return Get<string>("Name"); }
            set
            {
                Set(value);
                this.nameModified = true;
            }
        }

        public bool CreateNewTag
        {
            get { return SelectedNode == null; }

            set
            {
                // A false value does nothing; leaving a mode happens only through the other
                // option's setter receiving true.
                if(value && SelectedNode != null) // Create new tag button selected
                {
                    // Remembered so UseExistingTag can restore this node when the user switches
                    // back.
                    this.defaultSelectedNode = SelectedNode;
                    this.nameModified = false;
                    SelectedNode = null;
                }
            }
        }

        public bool UseExistingTag
        {
            get { return SelectedNode != null; }

            set
            {
                if(value && SelectedNode == null) // Use existing tag button selected
                {
                    // Restores the remembered node, which is still null if there were no nodes,
                    // leaving the dialog in create mode.
                    SelectedNode = this.defaultSelectedNode;
                }
            }
        }

        public bool AnyTags
        {
            get { return Nodes.Count > 0; }
        }

        protected override bool OnValidate()
        {
            // Forces the name validator on even if the name was never edited, so pressing OK with
            // an empty name shows the error.
            this.nameModified = true;
            NotifyAllPropertiesChanged();
            return base.OnValidate();
        }

        protected override bool OnOk()
        {
            if (CreateNewTag)
            {
                // Matching is on the trimmed name and is exact and case-sensitive, so " Lobby "
                // matches a tag named "Lobby" but "lobby" does not.
                string trimmedName = Name.Trim();
                Node node = Nodes.FirstOrDefault(n => n.Name == trimmedName);
                if(node != null)
                {
                    if (
                        viewService.ShowMessageBox(this, Resources.TagCommand_TagAlreadyExists.FormatUI(trimmedName),
                            Resources.TagCommand_TagAlreadyExistsTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // Answering Yes selects the existing tag, which turns CreateNewTag false
                        // before base.OnOk runs; No returns false without calling base.OnOk.
                        SelectedNode = node;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return base.OnOk();
        }
    }
}
