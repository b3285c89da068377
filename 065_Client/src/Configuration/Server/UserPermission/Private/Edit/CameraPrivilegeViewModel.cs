/*
 * Wraps one camera's privilege DTO for a permission editing grid. It exposes video, PTZ, audio in,
 * audio out and manual recording rights, plus a PTZ priority level, as bindable properties that
 * read and write the DTO directly. Each public setter calls a private Set method that enforces the
 * dependencies between rights: granting any dependent right switches video on, and revoking video
 * revokes the rest. When the edited row is itself selected, the change is copied to every other
 * selected row through the selectedCameras delegate, with propagation turned off for those copies
 * so they do not fan out again. After a change, notifications are raised for all properties,
 * because HasFullAccess and the others are computed from the DTO rather than stored.
 */
namespace Client.Configuration.Server.UserPermission.Private.Edit
{
    using System;
    using System.Collections.Generic;

    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

    using Client.Common.UI.Controls.NaturalSorting;

    using WindowsClientApi.Common.UserHandling;

    public class CameraPrivilegeViewModel : SelectableItemViewModelBase, IFilterable
    {
        /// <summary>
        /// The DTO is edited in place and every getter reads from it, so it is the only store of
        /// the rights shown.
        /// </summary>
        private readonly CameraPrivilegesDto privileges;
        /// <summary>
        /// Returns the current selection each time it is called; entries are cast to
        /// CameraPrivilegeViewModel, so the selection must hold only this type.
        /// </summary>
        private readonly Func<IReadOnlyList<object>> selectedCameras;
        /// <summary>
        /// Invoked after full-access and PTZ changes so the owner can recompute whether the PTZ
        /// priority column is shown.
        /// </summary>
        private readonly Action updateShowPtzPriorityColumn;

        public CameraPrivilegeViewModel(CameraPrivilegesDto privileges, Func<IReadOnlyList<object>> selectedCameras, Action updateShowPtzPriorityColumn, bool isMultiConfiguration)
        {
            Parameter.RequiresNotNull(privileges, nameof(privileges));
            Parameter.RequiresNotNull(privileges.PtzPriority, nameof(privileges.PtzPriority));
            Parameter.RequiresNotNull(selectedCameras, nameof(selectedCameras));

            this.privileges = privileges;
            this.selectedCameras = selectedCameras;
            this.updateShowPtzPriorityColumn = updateShowPtzPriorityColumn;
            // The fixed choices are None and levels 1 to 5; other levels are only appended when
            // they are met, here or in SetPtzPriority.
            this.PtzPriorityLevelCollection = new ConcurrentObservableCollection<PtzPriorityListItem>
            {
                PtzPriorityListItem.None,
                new PtzPriorityListItem("1"),
                new PtzPriorityListItem("2"),
                new PtzPriorityListItem("3"),
                new PtzPriorityListItem("4"),
                new PtzPriorityListItem("5")
            };

            // A stored level outside the fixed list is appended so the list can show it. For
            // example, a stored 7 adds an item "7", while a stored 3 matches the existing "3"
            // through PtzPriorityListItem's text comparison and adds nothing.
            PtzPriority priority = privileges.PtzPriority?.Value is uint level ? new PtzPriority(level) : null;
            if (priority != null && !this.PtzPriorityLevelCollection.Contains(priority))
            {
                this.PtzPriorityLevelCollection.Add(priority);
            }

            this.IsMultiConfiguration = isMultiConfiguration;
        }

        public string Name
        {
            get { return this.privileges.Name; }
        }

        public ComparableName SortableName
        {
            get { return new ComparableName(this.privileges.Name); }
        }

        /// <summary>
        /// Tri-state summary: false without video, null when video is on but some other counted
        /// right is off, and true when all are on.
        /// </summary>
        public bool? HasFullAccess
        {
            get
            {
                return this.GetHasFullAccess();
            }

            set
            {
                this.SetHasFullAccess(value, shouldNotifySelected: true);
                // Runs after the rights have been written, so the owner sees the new PTZ state.
                this.updateShowPtzPriorityColumn();
            }
        }

        public bool HasVideoAccess
        {
            get { return this.privileges.Access.Value == true; }
            set { this.SetHasVideoAccess(value, shouldNotifySelected: true); }
        }
        
        public bool IsMultiConfiguration
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool HasPtzAccess
        {
            get { return this.privileges.Ptz.Value == true; }
            set { this.SetHasPtzAccess(value, shouldNotifySelected: true); this.updateShowPtzPriorityColumn(); }
        }

        public PtzPriorityListItem PriorityLevel
        {
            // Converts the stored level through the implicit PtzPriority operator: a null level
            // becomes the shared None item, and any other level becomes its number as text.
            get { return new PtzPriority(this.privileges.PtzPriority?.Value); }
            set { this.SetPtzPriority(value); }
        }

        public ConcurrentObservableCollection<PtzPriorityListItem> PtzPriorityLevelCollection
        {
            get => this.Get<ConcurrentObservableCollection<PtzPriorityListItem>>();
            set => this.Set(value);
        }

        public bool HasAudioInAccess
        {
            get { return this.privileges.AudioIn.Value == true; }
            set { this.SetHasAudioInAccess(value, shouldNotifySelected: true); }
        }

        public bool HasAudioOutAccess
        {
            get { return this.privileges.AudioOut.Value == true; }
            set { this.SetHasAudioOutAccess(value, shouldNotifySelected: true); }
        }

        public bool HasManualRecordingAccess
        {
            get { return this.privileges.ManualRecording.Value == true; }
            set { this.SetHasManualRecordingAccess(value, shouldNotifySelected: true); }
        }

        /// <summary>
        /// True exactly when the camera is PTZ capable, the same flag that turns SetHasPtzAccess
        /// into a no-op when it is false.
        /// </summary>
        public bool IsShowingMechanicalPtz
        {
            get { return this.privileges.IsPtzCapable; }
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { this.Name };
        }

        /// <summary>
        /// Video gates everything else, so without it the result is false whatever the other flags
        /// hold. PTZ is counted only for PTZ-capable cameras, because &amp;&amp; binds tighter than
        /// ||. For example, with video on and audio in off on a non-PTZ camera, the result is null.
        /// </summary>
        private bool? GetHasFullAccess()
        {
            if (!this.HasVideoAccess)
            {
                return false;
            }

            if (this.privileges.IsPtzCapable && !this.HasPtzAccess || !this.HasAudioInAccess || !this.HasAudioOutAccess || !this.HasManualRecordingAccess)
            {
                return null;
            }

            return true;
        }

        /// <summary>
        /// Null is ignored, so only all-on or all-off can be set. Each right is written with
        /// propagation off; afterwards this method alone pushes the value to the other selected
        /// rows, and each of those sets its own five rights without propagating further.
        /// </summary>
        private void SetHasFullAccess(bool? hasVideoAccess, bool shouldNotifySelected)
        {
            if (hasVideoAccess == null)
            {
                return;
            }

            // Video is set first. Turning it off already clears the dependent rights, and the
            // following calls then repeat the same value.
            this.SetHasVideoAccess(hasVideoAccess.Value, shouldNotifySelected: false);
            this.SetHasAudioInAccess(hasVideoAccess.Value, shouldNotifySelected: false);
            this.SetHasAudioOutAccess(hasVideoAccess.Value, shouldNotifySelected: false);
            this.SetHasPtzAccess(hasVideoAccess.Value, shouldNotifySelected: false);
            this.SetHasManualRecordingAccess(hasVideoAccess.Value, shouldNotifySelected: false);
            if (!(shouldNotifySelected && this.IsSelected))
            {
                return;
            }

            IReadOnlyList<object> selectedValues = this.selectedCameras();
            foreach (var entry in selectedValues)
            {
                // This row was already updated above.
                if (ReferenceEquals(entry, this))
                {
                    continue;
                }

                ((CameraPrivilegeViewModel)entry).SetHasFullAccess(hasVideoAccess.Value, shouldNotifySelected: false);
            }
        }

        /// <summary>
        /// Revoking video revokes every dependent right, while granting it leaves them as they are.
        /// The clearing calls pass false and never call back into this method for false values, so
        /// there is no recursion loop.
        /// </summary>
        private void SetHasVideoAccess(bool hasVideoAccess, bool shouldNotifySelected)
        {
            this.privileges.Access.Value = hasVideoAccess;
            if (!hasVideoAccess)
            {
                this.SetHasAudioInAccess(false, shouldNotifySelected: false);
                this.SetHasAudioOutAccess(false, shouldNotifySelected: false);
                this.SetHasPtzAccess(false, shouldNotifySelected: false);
                this.SetHasManualRecordingAccess(false, shouldNotifySelected: false);
            }

            if (shouldNotifySelected && this.IsSelected)
            {
                foreach (var entry in this.selectedCameras())
                {
                    if (!ReferenceEquals(entry, this))
                    {
                        ((CameraPrivilegeViewModel)entry).SetHasVideoAccess(hasVideoAccess, shouldNotifySelected: false);
                    }
                }
            }

            this.NotifyAllPropertiesChanged();
        }

        private void SetHasPtzAccess(bool hasPtzAccess, bool shouldNotifySelected)
        {
            // Cameras without PTZ keep their stored PTZ value untouched, and this also applies
            // when full access is set.
            if (!this.privileges.IsPtzCapable)
            {
                return;
            }

            // Captured before the write so that a real change can be detected below.
            bool hadPtzAccess = this.HasPtzAccess;
            this.privileges.Ptz.Value = hasPtzAccess;
            if (hasPtzAccess && !this.HasVideoAccess)
            {
                this.SetHasVideoAccess(true, shouldNotifySelected: false);
            }

            // Any change of PTZ access, on or off, resets the priority to None through the
            // PriorityLevel setter, which stores a null level. Setting the same value again keeps
            // the priority.
            if (hadPtzAccess != hasPtzAccess)
            {
                this.PriorityLevel = PtzPriorityListItem.None;
            }
            // This setter returns early when not propagating, so it raises notifications on both
            // branches.
            if (!shouldNotifySelected || !this.IsSelected)
            {
                this.NotifyAllPropertiesChanged();
                return;
            }

            var selectedValues = this.selectedCameras();
            foreach (var entry in selectedValues)
            {
                if (ReferenceEquals(entry, this))
                {
                    continue;
                }

                ((CameraPrivilegeViewModel)entry).SetHasPtzAccess(hasPtzAccess, shouldNotifySelected: false);
            }

            this.NotifyAllPropertiesChanged();
        }

        private void SetPtzPriority(PtzPriorityListItem priority)
        {
            // The cast parses the item's text as an unsigned integer in invariant culture, or
            // yields a null level for None. Text that is neither, or a number beyond uint range,
            // makes the parse throw before anything is stored.
            this.privileges.PtzPriority.Value = ((PtzPriority)priority).PtzPriorityLevel;
            // A typed level that is not yet offered, such as 12, is appended so it can be
            // selected.
            if (!this.PtzPriorityLevelCollection.Contains(priority))
            {
                this.PtzPriorityLevelCollection.Add(priority);
            }

            this.NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Granting audio in forces video on because every dependent right needs video; revoking it
        /// leaves video untouched.
        /// </summary>
        private void SetHasAudioInAccess(bool hasAudioInAccess, bool shouldNotifySelected)
        {
            this.privileges.AudioIn.Value = hasAudioInAccess;
            if (hasAudioInAccess && !this.HasVideoAccess)
            {
                this.SetHasVideoAccess(true, shouldNotifySelected: false);
            }

            if (shouldNotifySelected && this.IsSelected)
            {
                foreach (var entry in this.selectedCameras())
                {
                    if (!ReferenceEquals(entry, this))
                    {
                        ((CameraPrivilegeViewModel)entry).SetHasAudioInAccess(hasAudioInAccess, shouldNotifySelected: false);
                    }
                }
            }

            this.NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Follows the same pattern as SetHasAudioInAccess, for audio out.
        /// </summary>
        private void SetHasAudioOutAccess(bool hasAudioOutAccess, bool shouldNotifySelected)
        {
            this.privileges.AudioOut.Value = hasAudioOutAccess;
            if (hasAudioOutAccess && !this.HasVideoAccess)
            {
                this.SetHasVideoAccess(true, shouldNotifySelected: false);
            }

            if (shouldNotifySelected && this.IsSelected)
            {
                foreach (var entry in this.selectedCameras())
                {
                    if (!ReferenceEquals(entry, this))
                    {
                        ((CameraPrivilegeViewModel)entry).SetHasAudioOutAccess(hasAudioOutAccess, shouldNotifySelected: false);
                    }
                }
            }

            this.NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Follows the same pattern as SetHasAudioInAccess, for manual recording.
        /// </summary>
        private void SetHasManualRecordingAccess(bool hasManualRecordingAccessAccess, bool shouldNotifySelected)
        {
            this.privileges.ManualRecording.Value = hasManualRecordingAccessAccess;
            if (hasManualRecordingAccessAccess && !this.HasVideoAccess)
            {
                this.SetHasVideoAccess(true, shouldNotifySelected: false);
            }

            if (shouldNotifySelected && this.IsSelected)
            {
                foreach (var entry in this.selectedCameras())
                {
                    if (!ReferenceEquals(entry, this))
                    {
                        ((CameraPrivilegeViewModel)entry).SetHasManualRecordingAccess(hasManualRecordingAccessAccess, shouldNotifySelected: false);
                    }
                }
            }

            this.NotifyAllPropertiesChanged();
        }
    }
}
