/*
 * Represents one decoder as a row in a resource panel, reading and writing the single access flag
 * of a DecoderPrivilegesDto it shares with its caller. Setting access on a selected row pushes the
 * same value to every other selected row returned by the supplied callback, then raises change
 * notifications for all properties.
 */
using System;
using System.Collections.Generic;

using Telvonex.UI.Mvvm;

using Client.Common.UI.Controls.NaturalSorting;

using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels
{
    /// <summary>
    /// Individual entry in a resource panel
    /// </summary>
    internal class DecoderResourceViewModel : SelectableItemViewModelBase, IFilterable
    {
        #region Fields

        /// <summary>
        /// Called at each propagation to get the selected rows; every entry is cast to
        /// DecoderResourceViewModel in the loop, so any other type throws InvalidCastException.
        /// </summary>
        private readonly Func<IReadOnlyList<object>> selectedDecoders;
        private readonly DecoderPrivilegesDto privileges;

        #endregion

        #region Constructors

        public DecoderResourceViewModel(DecoderPrivilegesDto privileges, Func<IReadOnlyList<object>> selectedDecoders)
        {
            this.privileges = privileges;
            this.selectedDecoders = selectedDecoders;
        }
        #endregion

        /// <summary>
        /// Gets the name
        /// </summary>
        public string Name => privileges.Name;

        public bool? HasAccess
        {
            // Never returns null: an unset Access value reads as false.
            get => privileges.Access.Value.GetValueOrDefault();
            set => this.SetHasAccess(value, true);
        }

        public ComparableName SortableName => new(privileges.Name);

        public object[] GetFilterableObjects()
        {
            return [
                Name,
                ];
        }

        /// <summary>
        /// A null value changes nothing and raises no notifications. Other rows receive
        /// shouldNotifySelected as false, so they update themselves without fanning out again.
        /// </summary>
        private void SetHasAccess(bool? hasDecoderAccess, bool shouldNotifySelected)
        {
            if (!hasDecoderAccess.HasValue)
            {
                return;
            }

            this.privileges.Access.Value = hasDecoderAccess;

            if (shouldNotifySelected && this.IsSelected)
            {
                var selectedResourceModels = this.selectedDecoders();

                // Notify everyone else about access change
                foreach (DecoderResourceViewModel selectedResource in selectedResourceModels)
                {
                    if (!ReferenceEquals(selectedResource, this))
                    {
                        selectedResource.SetHasAccess(hasDecoderAccess, false);
                    }
                }
            }

            this.NotifyAllPropertiesChanged();
        }
    }
}
