/*
 * Wraps one I/O port's privilege DTO for the permission editor, with read and write rights; write
 * exists only for output ports. Setters write the DTO directly and keep write dependent on read.
 * When this row is selected, they copy the change to the other selected rows through the
 * selectedIO delegate, with propagation switched off for the copies. HasFullAccess combines both
 * rights into a tri-state value, and setting it applies one value to both.
 */
namespace Client.Configuration.Server.UserPermission.Private.Edit
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    using WindowsClientApi.Common.UserHandling;

    public class IOPrivilegeViewModel : SelectableItemViewModelBase, IFilterable
    {
        private readonly IOPortPrivilegesDto privileges;
        /// <summary>
        /// Evaluated on each use; entries are cast to IOPrivilegeViewModel.
        /// </summary>
        private readonly Func<IEnumerable<object>> selectedIO;

        public IOPrivilegeViewModel(IOPortPrivilegesDto privileges, Func<IEnumerable<object>> selectedIO)
        {
            Parameter.RequiresNotNull(privileges, nameof(privileges));
            Parameter.RequiresNotNull(selectedIO, nameof(selectedIO));

            this.privileges = privileges;
            this.selectedIO = selectedIO;
        }

        public string Name
        {
            get { return this.privileges.Name; }
        }

        public bool? HasFullAccess
        {
            get
            {
                return this.GetHasFullAccess;
            }

            set
            {
                this.SetHasFullAccess(value, shouldNotifySelected: true);
            }
        }

        public bool HasReadAccess
        {
            get { return this.privileges.ReadAccess.Value == true; }
            set { this.SetHasReadAccess(value, shouldNotifySelected: true); }
        }

        public bool HasWriteAccess
        {
            get { return this.privileges.WriteAccess.Value == true; }
            set { this.SetHasWriteAccess(value, shouldNotifySelected: true); }
        }

        public Visibility WriteAccessVisibility
        {
            // Hidden rather than Collapsed, so the write cell keeps its layout space for input
            // ports.
            get { return this.privileges.IsOutput ? Visibility.Visible : Visibility.Hidden; }
        }

        /// <summary>
        /// False without read access. For an output port, null when read is on but write is off.
        /// Otherwise true, so input ports reach true with read alone.
        /// </summary>
        private bool? GetHasFullAccess
        {
            get
            {
                return
                    !this.HasReadAccess
                        ? false
                        : (this.privileges.IsOutput && !this.HasWriteAccess ? (bool?)null : true);
            }
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { this.Name };
        }

        /// <summary>
        /// Null is ignored, and write is only touched on output ports. The loop below does not skip
        /// this row, so it is set again with the same value, without further propagation.
        /// </summary>
        public void SetHasFullAccess(bool? hasAccess, bool shouldNotifySelected)
        {
            if (hasAccess == null)
            {
                return;
            }

            this.SetHasReadAccess(hasAccess.Value, shouldNotifySelected: false);
            if (this.privileges.IsOutput)
            {
                this.SetHasWriteAccess(hasAccess.Value, shouldNotifySelected: false);
            }

            if (!shouldNotifySelected || !this.IsSelected)
            {
                return;
            }

            var selectedValues = this.selectedIO();
            foreach (var entry in selectedValues)
            {
                ((IOPrivilegeViewModel)entry).SetHasFullAccess(hasAccess.Value, shouldNotifySelected: false);
            }
        }

        public void SetHasWriteAccess(bool hasWriteAccess, bool shouldNotifySelected)
        {
            // Input ports have no write right, so nothing is stored or notified.
            if (!this.privileges.IsOutput)
            {
                return;
            }

            this.privileges.WriteAccess.Value = hasWriteAccess;
            // Granting write sets read directly on the DTO rather than through SetHasReadAccess,
            // so this path does not propagate read. Each other selected row sets its own read when
            // it receives the write change.
            if (hasWriteAccess)
            {
                this.privileges.ReadAccess.Value = true;
            }

            if (shouldNotifySelected && this.IsSelected)
            {
                foreach (var entry in this.selectedIO())
                {
                    if (!ReferenceEquals(entry, this))
                    {
                        ((IOPrivilegeViewModel)entry).SetHasWriteAccess(hasWriteAccess, shouldNotifySelected: false);
                    }
                }
            }

            this.NotifyAllPropertiesChanged();
        }

        public void SetHasReadAccess(bool hasReadAccess, bool shouldNotifySelected)
        {
            this.privileges.ReadAccess.Value = hasReadAccess;
            // Revoking read also revokes write. SetHasWriteAccess(false) does not touch read, so
            // the two methods do not recurse.
            if (!hasReadAccess)
            {
                this.SetHasWriteAccess(false, shouldNotifySelected: false);
            }

            if (shouldNotifySelected && this.IsSelected)
            {
                var selectedValues = this.selectedIO();
                foreach (var entry in selectedValues)
                {
                    if (!ReferenceEquals(entry, this))
                    {
                        ((IOPrivilegeViewModel)entry).SetHasReadAccess(hasReadAccess, shouldNotifySelected: false);
                    }
                }
            }

            this.NotifyAllPropertiesChanged();
        }
    }
}
