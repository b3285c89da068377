/*
 * View model for one I/O port row in a privilege editor, editing the read and write flags of an
 * IOPortPrivilegesDto. Write access applies only to output ports, and unset flags read as false.
 * Read is the base right: clearing it clears write, and granting write sets read directly on the
 * DTO. Setters called with shouldNotifySelected true on a selected row repeat the change on the
 * rows from the selectedIO delegate with the flag false. They then raise notification for all
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Privilege
{
    public class IOPrivilegeViewModel : SelectableItemViewModelBase, IFilterable
    {
        private readonly IOPortPrivilegesDto privileges;
        private readonly Func<IEnumerable<object>> selectedIO;

        public IOPrivilegeViewModel(IOPortPrivilegesDto privileges, Func<IEnumerable<object>> selectedIO)
        {
            Parameter.RequiresNotNull(privileges);
            Parameter.RequiresNotNull(selectedIO);

            this.privileges = privileges;
            this.selectedIO = selectedIO;
        }

        public string Name
        {
            get { return privileges.Name; }
        }

        public bool? HasFullAccess
        {
            get
            {
                return GetHasFullAccess;
            }
            set
            {
                SetHasFullAccess(value, shouldNotifySelected: true);
            }
        }

        public bool HasReadAccess
        {
            get
            {
                return privileges.ReadAccess.Value ?? false;
            }
            set
            {
                SetHasReadAccess(value, shouldNotifySelected: true);
            }
        }

        public bool HasWriteAccess
        {
            get
            {
                return privileges.WriteAccess.Value ?? false;
            }
            set
            {
                SetHasWriteAccess(value, shouldNotifySelected: true);
            }
        }

        public Visibility WriteAccessVisibility => privileges.IsOutput ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// False without read. Null (mixed) for an output port with read but no write, otherwise
        /// true, so an input port with read is always full.
        /// </summary>
        private bool? GetHasFullAccess
        {
            get
            {
                if (!HasReadAccess)
                {
                    return false;
                }

                return privileges.IsOutput && !HasWriteAccess ? (bool?)null : true;
            }
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { Name };
        }

        /// <summary>
        /// A null value changes nothing. Unlike the individual setters, the loop below does not
        /// skip this row, so this row receives the same values a second time.
        /// </summary>
        public void SetHasFullAccess(bool? hasAccess, bool shouldNotifySelected)
        {
            if (hasAccess != null)
            {
                SetHasReadAccess(hasAccess.Value, shouldNotifySelected: false);
                if (privileges.IsOutput)
                {
                    SetHasWriteAccess(hasAccess.Value, shouldNotifySelected: false);
                }

                if (shouldNotifySelected && IsSelected)
                {
                    // No notification is raised here directly; it comes from SetHasReadAccess and
                    // SetHasWriteAccess on each row.
                    foreach (IOPrivilegeViewModel ioPrivilegeViewModel in selectedIO())
                    {
                        ioPrivilegeViewModel.SetHasFullAccess(hasAccess.Value, shouldNotifySelected: false);
                    }
                }
            }
        }

        public void SetHasWriteAccess(bool hasWriteAccess, bool shouldNotifySelected)
        {
            // For input ports the call does nothing, including notification.
            if (privileges.IsOutput)
            {
                privileges.WriteAccess.Value = hasWriteAccess;
                // Read is set on the DTO directly rather than through SetHasReadAccess, so
                // granting write does not pass a read change to other rows. The notification below
                // still refreshes this row.
                if (hasWriteAccess)
                {
                    privileges.ReadAccess.Value = true;
                }
                if (shouldNotifySelected && IsSelected)
                {
                    foreach (IOPrivilegeViewModel ioPrivilegeViewModel in selectedIO())
                    {
                        if (ioPrivilegeViewModel != this)
                        {
                            ioPrivilegeViewModel.SetHasWriteAccess(hasWriteAccess, shouldNotifySelected: false);
                        }
                    }
                }
                NotifyAllPropertiesChanged();
            }
        }

        public void SetHasReadAccess(bool hasReadAccess, bool shouldNotifySelected)
        {
            privileges.ReadAccess.Value = hasReadAccess;
            // Losing read also removes write; granting write switches read on.
            if (!hasReadAccess)
            {
                // Called without propagation; on an input port it does nothing.
                SetHasWriteAccess(false, shouldNotifySelected: false);
            }

            if (shouldNotifySelected && IsSelected)
            {
                foreach (IOPrivilegeViewModel ioPrivilegeViewModel in selectedIO())
                {
                    if (ioPrivilegeViewModel != this)
                    {
                        ioPrivilegeViewModel.SetHasReadAccess(hasReadAccess, shouldNotifySelected: false);
                    }
                }
            }
            NotifyAllPropertiesChanged();
        }
    }
}
