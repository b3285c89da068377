/*
 * Tree node that wraps one view's privilege DTO and reads and writes watch and edit access
 * directly on it. Changes cascade: granting watch also grants it to all ancestors, revoking watch
 * also revokes edit, and both cascade down to the children. Granting edit also grants watch. Edit
 * changes apply only when ShowEdit is true. Each change calls NotifyAllPropertiesChanged so
 * bindings refresh.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Client.Common.UI;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Privilege
{
    public class ViewPrivilegeViewModel : ViewPrivilegeViewModelBase, IFilterableTreeViewItem
    {
        private readonly ViewPrivilegesDto privileges;

        IEnumerable<IFilterableTreeViewItem> IFilterableTreeViewItem.Children => Children;
        public ViewPrivilegeViewModel Parent { get; set; }
        public int ViewId => privileges.ViewId;
        public override string Name => privileges.Name;

        public override bool HasWatchAccess
        {
            // Any value other than true reads as no access.
            get => privileges.WatchAccess.Value == true;
            set => SetHasWatchAccess(value);
        }

        public override bool HasEditAccess
        {
            get => privileges.EditAccess.Value == true;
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
        /// Collects this node's name and then, depth first, the names of all descendants, so a
        /// filter can match a node through any descendant.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            var filterableObjects = new List<object>();
            filterableObjects.Add(Name);
            foreach (var child in Children)
            {
                filterableObjects.AddRange(child.GetFilterableObjects());
            }
            return filterableObjects.ToArray();
        }

        public ViewPrivilegeViewModel(ViewPrivilegesDto privileges)
        {
            Parameter.RequiresNotNull(privileges);
            this.privileges = privileges;
            Children = new ObservableCollection<IFilterableTreeViewItem>();
        }

        /// <summary>
        /// Walks upward only. The argument applies to this node, but every ancestor is always set
        /// to true.
        /// </summary>
        public void SetWatchAccessAncestors(bool hasWatchAccess)
        {
            privileges.WatchAccess.Value = hasWatchAccess;
            Parent?.SetWatchAccessAncestors(true);
            NotifyAllPropertiesChanged();
        }

        public void SetHasWatchAccess(bool hasWatchAccess)
        {
            privileges.WatchAccess.Value = hasWatchAccess;
            if (hasWatchAccess)
            {
                Parent?.SetWatchAccessAncestors(true);
            }
            else
            {
                // Example: revoking watch clears edit here (when ShowEdit is true), and each child
                // then revokes both recursively.
                SetHasEditAccess(false);
            }
            // Each child is cast to ViewPrivilegeViewModel, so a child of any other type throws
            // InvalidCastException.
            foreach (ViewPrivilegeViewModel child in Children)
            {
                child.SetHasWatchAccess(hasWatchAccess);
            }
            NotifyAllPropertiesChanged();
        }

        public void SetHasEditAccess(bool hasEditAccess)
        {
            // When ShowEdit is false, edit access and the children are left untouched, but change
            // notifications are still raised.
            if (ShowEdit)
            {
                privileges.EditAccess.Value = hasEditAccess;
                if (hasEditAccess)
                {
                    SetHasWatchAccess(true);
                }
                foreach (ViewPrivilegeViewModel child in Children)
                {
                    child.SetHasEditAccess(hasEditAccess);
                }
            }
            NotifyAllPropertiesChanged();
        }

        public void UpdateSelection()
        {
        }
    }
}
