/*
 * Represents one I/O port as a row in a resource panel, exposing read, write and a combined
 * full-access state over an IOPortPrivilegesDto it shares with its caller. Write access applies
 * only to outputs; the setters keep read and write consistent and, when this row is selected,
 * repeat the change on the other selected rows returned by the supplied callback. Full access is
 * derived from read and write rather than stored, and each read or write change raises
 * notifications for all properties so derived values refresh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

using Client.Common.UI.Controls.NaturalSorting;

using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels
{
    /// <summary>
    /// Individual entry in a resource panel
    /// </summary>
    public class PortResourceViewModel : SelectableItemViewModelBase, IFilterable
    {
        #region Fields

        private readonly IOPortPrivilegesDto privileges;
        /// <summary>
        /// Queried at each propagation; every item it yields is cast to PortResourceViewModel in
        /// the loops, so other types throw InvalidCastException.
        /// </summary>
        private readonly Func<IEnumerable<object>> selectedIO;

        #endregion

        #region Constructors

        public PortResourceViewModel(IOPortPrivilegesDto privileges, Func<IEnumerable<object>> selectedIO)
        {
            Parameter.RequiresNotNull(privileges);
            Parameter.RequiresNotNull(selectedIO);

            this.privileges = privileges;
            this.selectedIO = selectedIO;
            // Joins the device names with the culture's list separator plus a space, for example
            // "Door, Gate" where the separator is a comma; an empty list gives an empty string.
            this.DeviceName = string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ", privileges.DeviceNames);
        }

        #endregion

        /// <summary>
        /// Gets the name
        /// </summary>
        public string Name => this.privileges.Name;

        public ComparableName SortableName => new(this.Name);

        /// <summary>
        /// Gets the device name
        /// </summary>
        public string DeviceName { get => this.Get<string>(); set => this.Set(value); }

        public bool IsOutput => this.privileges.IsOutput;

        public bool? HasFullAccess
        {
            get => this.GetHasFullAccess;
            // A null from the binding is ignored by SetHasFullAccess.
            set => this.SetHasFullAccess(value, true);
        }

        public bool HasReadAccess
        {
            get => this.privileges.ReadAccess.Value.GetValueOrDefault();
            set => this.SetHasReadAccess(value, true);
        }

        public bool HasWriteAccess
        {
            // WriteAccess is only even present if IsOutput is True; otherwise its value will be null. Hence the "default false" case here
            get => this.privileges.WriteAccess.Value.GetValueOrDefault();
            set => this.SetHasWriteAccess(value, true);
        }

        /// <summary>
        /// Hidden rather than Collapsed, so input rows keep the write column's space and line up
        /// with output rows.
        /// </summary>
        public Visibility WriteAccessVisibility => this.privileges.IsOutput ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Tri-state: false without read; true with read on an input, or read plus write on an
        /// output; null for an output that has read but no write.
        /// </summary>
        private bool? GetHasFullAccess
        {
            get
            {
                if (!this.HasReadAccess)
                {
                    return false;
                }

                var hasWriteAccessIfApplicable = !this.privileges.IsOutput || this.HasWriteAccess;
                return hasWriteAccessIfApplicable ? true : null;
            }
        }

        public object[] GetFilterableObjects()
        {
            return [
                this.Name,
                this.DeviceName
            ];
        }

        /// <summary>
        /// Read is set first, and revoking it already clears write; write is then set explicitly
        /// for outputs so granting full access grants both. Propagated calls pass false, so each
        /// selected row applies the value once without spreading further. A null value does
        /// nothing.
        /// </summary>
        public void SetHasFullAccess(bool? hasAccess, bool shouldNotifySelected)
        {
            if (hasAccess.HasValue)
            {
                this.SetHasReadAccess(hasAccess.Value, false);

                if (this.privileges.IsOutput)
                {
                    this.SetHasWriteAccess(hasAccess.Value, false);
                }

                if (shouldNotifySelected && this.IsSelected)
                {
                    var selectedIO = this.selectedIO();

                    foreach (PortResourceViewModel selectedOutput in selectedIO)
                    {
                        selectedOutput.SetHasFullAccess(hasAccess.Value, false);
                    }
                }
            }
        }

        /// <summary>
        /// Has no effect on inputs, not even a notification. Granting write sets read directly on
        /// the DTO rather than through SetHasReadAccess, so that implied read grant is not itself
        /// propagated.
        /// </summary>
        public void SetHasWriteAccess(bool hasWriteAccess, bool shouldNotifySelected)
        {
            if (this.privileges.IsOutput)
            {
                this.privileges.WriteAccess.Value = hasWriteAccess;
                if (hasWriteAccess)
                {
                    this.privileges.ReadAccess.Value = true;
                }

                if (shouldNotifySelected && this.IsSelected)
                {
                    var selectedIO = this.selectedIO();

                    foreach (PortResourceViewModel selectedOutput in selectedIO)
                    {
                        if (!ReferenceEquals(selectedOutput, this))
                        {
                            selectedOutput.SetHasWriteAccess(hasWriteAccess, false);
                        }
                    }
                }

                this.NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Applies to inputs and outputs alike; on an input the write reset below changes nothing.
        /// </summary>
        public void SetHasReadAccess(bool hasReadAccess, bool shouldNotifySelected)
        {
            this.privileges.ReadAccess.Value = hasReadAccess;

            // Write without read is never kept: revoking read also revokes write, granting write
            // grants read, while granting read leaves write as it was.
            if (!hasReadAccess)
            {
                this.SetHasWriteAccess(false, false);
            }

            if (shouldNotifySelected && this.IsSelected)
            {
                var selectedIO = this.selectedIO();

                foreach (PortResourceViewModel selectedOutput in selectedIO)
                {
                    if (!ReferenceEquals(selectedOutput, this))
                    {
                        selectedOutput.SetHasReadAccess(hasReadAccess, false);
                    }
                }
            }

            this.NotifyAllPropertiesChanged();
        }

    }
}
