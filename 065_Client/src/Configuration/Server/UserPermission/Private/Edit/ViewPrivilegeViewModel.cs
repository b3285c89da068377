/*
 * View model for one node in a tree of per-view privileges, with its watch and edit flags stored
 * directly in the wrapped ViewPrivilegesDto. Granting watch access marks every ancestor through
 * SetWatchAccessAncestors and every descendant through recursion. Revoking it revokes edit and
 * cascades down the tree. Edit changes apply only where ShowEdit is true and cascade down the
 * tree, and granting edit also grants watch. Calls go only upward through Parent or only downward
 * through Children, so the recursion ends at the root and at the leaves.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Private.Edit
{
    public class ViewPrivilegeViewModel : ViewPrivilegeViewModelBase, IFilterableTreeViewItem, IFilterable
    {
        private readonly ViewPrivilegesDto privileges;

        public ViewPrivilegeViewModel(ViewPrivilegesDto privileges)
        {
            Parameter.RequiresNotNull(privileges, nameof(privileges));
            this.privileges = privileges;
            Children = new ObservableCollection<IFilterableTreeViewItem>();
        }

        IEnumerable<IFilterableTreeViewItem> IFilterableTreeViewItem.Children => Children;
        public ViewPrivilegeViewModel Parent { get; set; }
        public int ViewId => privileges.ViewId;
        public ServerId ServerId => (ServerId)privileges.ServerId;
        public override string Name => privileges.Name;

        public override bool HasWatchAccess
        {
            // A null flag in the DTO reads as false.
            get => privileges.WatchAccess.Value.GetValueOrDefault();
            set => SetHasWatchAccess(value);
        }

        public override bool HasEditAccess
        {
            get => privileges.EditAccess.Value.GetValueOrDefault();
            set => SetHasEditAccess(value);
        }

        public override bool ShowEdit
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override bool IsExpanded { get; set; }

        public bool IsExcluded { get; set; }

        /// <summary>
        /// Collects this node's name, then depth-first the filterable objects of every descendant;
        /// a node P with child C and grandchild G gives [P, C, G] names.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            var result = new List<object> {Name};

            foreach (IFilterableTreeViewItem child in Children)
            {
                result.AddRange(child.GetFilterableObjects());
            }

            return result.ToArray();
        }

        /// <summary>
        /// Walks only upward. It sets this node's flag and then sets true on each ancestor without
        /// touching siblings or children, so a grandchild G granted watch marks its parent and
        /// grandparent.
        /// </summary>
        public void SetWatchAccessAncestors(bool hasWatchAccess)
        {
            privileges.WatchAccess.Value = hasWatchAccess;
            Parent?.SetWatchAccessAncestors(true);
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Revoking watch also revokes edit, through SetHasEditAccess, which has effect only where
        /// ShowEdit is true. Every child is cast to ViewPrivilegeViewModel, so children of any
        /// other type would throw.
        /// </summary>
        public void SetHasWatchAccess(bool hasWatchAccess)
        {
            privileges.WatchAccess.Value = hasWatchAccess;
            if (hasWatchAccess)
            {
                Parent?.SetWatchAccessAncestors(true);
            }
            else
            {
                SetHasEditAccess(false);
            }

            foreach (IFilterableTreeViewItem item in Children)
            {
                var localItem = (ViewPrivilegeViewModel) item;
                localItem.SetHasWatchAccess(hasWatchAccess);
            }

            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// When ShowEdit is false, neither this node nor its descendants change here, and only
        /// notifications are raised. Granting edit calls SetHasWatchAccess(true), which marks
        /// ancestors and descendants for watch before edit cascades to the children.
        /// </summary>
        public void SetHasEditAccess(bool hasEditAccess)
        {
            if (ShowEdit)
            {
                privileges.EditAccess.Value = hasEditAccess;

                if (hasEditAccess)
                {
                    SetHasWatchAccess(true);
                }

                foreach (IFilterableTreeViewItem item in Children)
                {
                    var localItem = (ViewPrivilegeViewModel) item;
                    localItem.SetHasEditAccess(hasEditAccess);
                }
            }

            NotifyAllPropertiesChanged();
        }

        public void UpdateSelection()
        {
        }
    }
}
