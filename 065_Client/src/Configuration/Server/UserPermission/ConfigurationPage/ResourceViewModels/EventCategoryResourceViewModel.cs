/*
 * Shows one event category's access, assign and unassign privileges as nullable check-box values,
 * plus a combined tri-state value for all three. Reads depend on the current role: Administrator
 * reads true, Observer reads false, and any other role reads the stored privileges values. Each
 * write stores into the privileges object. When this row is selected, the write is then copied to
 * every other selected row, and those copies do not spread any further. ApplyRolePrivileges
 * switches the role and refreshes every bound property.
 */
using System;
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.UserHandling;
using Client.Common.UI.Controls.NaturalSorting;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels
{
    internal class EventCategoryResourceViewModel : SelectableItemViewModelBase, IFilterable
    {
        /// <summary>
        /// Returns the rows currently selected; each one except this row is cast to
        /// EventCategoryResourceViewModel, so the list may hold no other type.
        /// </summary>
        private readonly Func<IReadOnlyList<object>> selectedEventCategories;
        private readonly EventCategoryPrivilegesDto privileges;
        /// <summary>
        /// Holds the enum's default value until ApplyRolePrivileges is first called.
        /// </summary>
        private RoleTypeDto currentRole;

        public EventCategoryResourceViewModel(EventCategoryPrivilegesDto privileges, Func<IReadOnlyList<object>> selectedEventCategories, bool isMultiConfiguration)
        {
            this.privileges = privileges;
            this.selectedEventCategories = selectedEventCategories;
            IsMultiConfiguration = isMultiConfiguration;
        }

        public string Name => privileges.Name;

        public bool? HasAssign
        {
            // The role override ignores the stored value, while the setter still writes it, so a
            // change made under Administrator or Observer shows only after switching to another
            // role.
            get => currentRole switch
            {
                RoleTypeDto.Administrator => true,
                RoleTypeDto.Observer => false,
                _ => privileges.Assign.Value.GetValueOrDefault(),
            };

            // Passing true lets the change spread to the other selected rows.
            set => SetHasAssign(value, true);
        }

        public bool? HasUnassign
        {
            get => currentRole switch
            {
                RoleTypeDto.Administrator => true,
                RoleTypeDto.Observer => false,
                _ => privileges.Unassign.Value.GetValueOrDefault(),
            };

            set => SetHasUnassign(value, true);
        }

        public bool? HasAccess
        {
            get => currentRole switch
            {
                RoleTypeDto.Administrator => true,
                RoleTypeDto.Observer => false,
                _ => privileges.HasAccess.Value.GetValueOrDefault(),
            };

            set => SetHasAccess(value, true);
        }

        public bool? HasAll
        {
            // Reads true when all three values read true, false when all read false, and null for
            // any mix.
            get => GetHasAll();
            set => SetHasAll(value, true);
        }

        public bool IsMultiConfiguration { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Builds a new ComparableName on each read.
        /// </summary>
        public ComparableName SortableName => new ComparableName(privileges.Name);

        public void ApplyRolePrivileges(RoleTypeDto role)
        {
            currentRole = role;

            // Every privilege getter depends on currentRole, so all properties are re-raised at
            // once.
            NotifyAllPropertiesChanged();
        }

        public object[] GetFilterableObjects()
            => new object[] { Name };

        private void SetHasAssign(bool? hasAssign, bool shouldNotifySelected)
        {
            // A null value, the indeterminate check-box state, is ignored, so nothing is stored or
            // copied.
            if (!hasAssign.HasValue)
            {
                return;
            }

            privileges.Assign.Value = hasAssign;

            // Copying starts only from a selected row, and each target gets false, so it stores
            // the value without copying it back out again.
            if (shouldNotifySelected && IsSelected)
            {
                foreach (var selectedEventCategory in selectedEventCategories())
                {
                    // This row already stored the value above.
                    if (selectedEventCategory == this)
                    {
                        continue;
                    }

                    ((EventCategoryResourceViewModel)selectedEventCategory).SetHasAssign(hasAssign, false);
                }
            }

            // Raises every property because HasAll is derived from this value.
            NotifyAllPropertiesChanged();
        }

        private void SetHasUnassign(bool? hasUnassign, bool shouldNotifySelected)
        {
            if (!hasUnassign.HasValue)
            {
                return;
            }

            privileges.Unassign.Value = hasUnassign;

            if (shouldNotifySelected && IsSelected)
            {
                foreach (var selectedEventCategory in selectedEventCategories())
                {
                    if (selectedEventCategory == this)
                    {
                        continue;
                    }

                    ((EventCategoryResourceViewModel)selectedEventCategory).SetHasUnassign(hasUnassign, false);
                }
            }

            NotifyAllPropertiesChanged();
        }

        private void SetHasAccess(bool? hasAccess, bool shouldNotifySelected)
        {
            if (!hasAccess.HasValue)
            {
                return;
            }

            privileges.HasAccess.Value = hasAccess;

            if (shouldNotifySelected && IsSelected)
            {
                foreach (var selectedEventCategory in selectedEventCategories())
                {
                    if (selectedEventCategory == this)
                    {
                        continue;
                    }

                    ((EventCategoryResourceViewModel)selectedEventCategory).SetHasAccess(hasAccess, false);
                }
            }

            NotifyAllPropertiesChanged();
        }

        private bool? GetHasAll()
        {
            // Reading through the properties applies the role override, so an Administrator always
            // gets true here and an Observer false.
            var hasAccess = this.HasAccess;
            var hasAssign = this.HasAssign;
            var hasUnassign = this.HasUnassign;

            if (hasAccess == true && hasAssign == true && hasUnassign == true)
            {
                return true;
            }

            if (hasAccess == false && hasAssign == false && hasUnassign == false)
            {
                return false;
            }

            // Example: access true, assign false and unassign true give null.
            return null;
        }

        private void SetHasAll(bool? hasAll, bool shouldNotifySelected)
        {
            if (!hasAll.HasValue)
            {
                return;
            }

            // Each single setter gets false so only this row changes here; the loop below applies
            // the combined value to the other selected rows.
            SetHasAccess(hasAll, false);
            SetHasAssign(hasAll, false);
            SetHasUnassign(hasAll, false);

            if (shouldNotifySelected && IsSelected)
            {
                foreach (var selectedEventCategory in selectedEventCategories())
                {
                    if (selectedEventCategory == this)
                    {
                        continue;
                    }

                    ((EventCategoryResourceViewModel)selectedEventCategory).SetHasAll(hasAll, false);
                }
            }

            NotifyAllPropertiesChanged();
        }
    }
}
