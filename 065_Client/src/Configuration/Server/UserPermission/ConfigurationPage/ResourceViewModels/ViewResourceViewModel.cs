/*
 * Node in a tree of view privileges that reads and writes its watch and edit flags directly in a
 * ViewPrivilegesDto. The setters cascade: edit implies watch, losing watch clears edit, granting
 * watch marks every ancestor, and each change reaches all children. Nodes built with a shared
 * selection collection also pass UI changes on to every other selected node. ShowEdit, set from
 * the role, decides whether edit access can change at all.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.UserHandling;
using Client.Views.Data;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels
{
    public class ViewResourceViewModel : Notifier, IFilterable
    {
        /// <summary>
        /// Changed in place; every access flag of this node lives here.
        /// </summary>
        private readonly ViewPrivilegesDto privileges;

        public ViewResourceViewModel(ViewPrivilegesDto privileges)
        {
            Parameter.RequiresNotNull(privileges);
            this.privileges = privileges;
            Children = new ObservableCollection<ViewResourceViewModel>();
            SelectedViews = new ObservableCollection<ViewResourceViewModel>();
        }

        /// <summary>
        /// Passing one collection to every node lets all nodes of a tree share a single selection.
        /// </summary>
        public ViewResourceViewModel(ViewPrivilegesDto privileges, ObservableCollection<ViewResourceViewModel> selectedViews) : this(privileges)
        {
            SelectedViews = selectedViews;
        }

        public ObservableCollection<ViewResourceViewModel> Children
        {
            get => Get<ObservableCollection<ViewResourceViewModel>>();
            set => Set(value);
        }

        /// <summary>
        /// Set by whoever builds the tree; null at the root ends the upward walk.
        /// </summary>
        public ViewResourceViewModel Parent { get; set; }

        public int ViewId => privileges.ViewId;
        public Telvonex.ClientCommunication.Servers.ServerId ServerId => (Telvonex.ClientCommunication.Servers.ServerId)privileges.ServerId;
        public string Name => privileges.Name;
        public ViewFrame ViewFrame { get; set; }

        public bool HasWatchAccess
        {
            // An unset value reads as false.
            get => privileges.WatchAccess.Value ?? default(bool);
            // A change from the UI is passed on to the other selected views only when this node is
            // itself selected.
            set => SetHasWatchAccess(value, IsSelected);
        }

        public bool HasEditAccess
        {
            get => privileges.EditAccess.Value ?? default(bool);
            set => SetHasEditAccess(value, IsSelected);
        }

        public bool ShowEdit
        {
            get => Get<bool>();
            set
            {
                foreach (var child in Children)
                {
                    child.ShowEdit = value;
                }

                // Set(value) runs last because SetHasEditAccess does nothing while ShowEdit is
                // false; clearing first lets the old true value allow the change.
                if (!value)
                {
                    SetHasEditAccess(false, false);
                }

                Set(value);
            }
        }

        /// <summary>
        /// Compares by reference, so only this very instance counts.
        /// </summary>
        private bool IsSelected => SelectedViews.Any(vm => vm == this);

        private ObservableCollection<ViewResourceViewModel> SelectedViews { get; }

        /// <summary>
        /// Returns this node's name followed by all descendant names, depth first.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            var list = new List<object> { Name };

            foreach (var child in Children)
            {
                list.AddRange(child.GetFilterableObjects());
            }

            return list.ToArray();
        }

        /// <summary>
        /// Only this node takes the given value; every ancestor gets true, so calling it with false
        /// still sets the parent to true.
        /// </summary>
        public void SetWatchAccessAncestors(bool hasWatchAccess)
        {
            privileges.WatchAccess.Value = hasWatchAccess;
            Parent?.SetWatchAccessAncestors(true);
            NotifyAllPropertiesChanged();
        }

        public void SetHasWatchAccess(bool hasWatchAccess, bool shouldNotifySelected = false)
        {
            privileges.WatchAccess.Value = hasWatchAccess;
            if (hasWatchAccess)
            {
                Parent?.SetWatchAccessAncestors(true);
            }
            else
            {
                // Losing watch also takes away edit; no selection fan-out here, since selected
                // views get their own call below.
                SetHasEditAccess(false, false);
            }

            foreach (var child in Children)
            {
                // Children use the default of false, so the cascade does not fan out again through
                // the selection.
                child.SetHasWatchAccess(hasWatchAccess);
            }

            if (shouldNotifySelected)
            {
                foreach (var selected in SelectedViews)
                {
                    if (selected != this)
                    {
                        selected.SetHasWatchAccess(hasWatchAccess);
                    }
                }
            }

            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// While ShowEdit is false no flag changes, but listeners are still notified.
        /// </summary>
        public void SetHasEditAccess(bool hasEditAccess, bool shouldNotifySelected = false)
        {
            if (ShowEdit)
            {
                privileges.EditAccess.Value = hasEditAccess;
                if (hasEditAccess)
                {
                    // Edit implies watch, which also marks all ancestors as watching.
                    SetHasWatchAccess(true);
                }

                foreach (var child in Children)
                {
                    child.SetHasEditAccess(hasEditAccess);
                }

                if (shouldNotifySelected)
                {
                    foreach (var selected in SelectedViews)
                    {
                        if (selected != this)
                        {
                            selected.SetHasEditAccess(hasEditAccess);
                        }
                    }
                }
            }
            NotifyAllPropertiesChanged();
        }

        public void ApplyRolePrivileges(RoleTypeDto role)
        {
            // Viewer hides edit and clears edit access down the tree; every other role shows it.
            ShowEdit = role != RoleTypeDto.Viewer;
        }

        /// <summary>
        /// Adds this node and its whole subtree to the shared selection.
        /// </summary>
        public void Select()
        {
            SelectedViews.Add(this);
            foreach (var child in Children)
            {
                child.Select();
            }
        }
    }
}
