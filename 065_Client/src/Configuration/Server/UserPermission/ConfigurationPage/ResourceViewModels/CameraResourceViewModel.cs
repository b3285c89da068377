/*
 * Presents one camera's privileges for a role as bindable flags, reading and writing the
 * CameraPrivilegesDto passed in. The public setters go through private SetHas methods that keep
 * the flags consistent: granting PTZ, audio in, audio out or manual recording also grants video,
 * and revoking video revokes the other four. Each public setter passes true, so that after the
 * change the same setter runs on every other selected camera when this one is in the selection.
 * The cascaded calls pass false, so they neither propagate again nor raise change notifications
 * themselves.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Telvonex.UI.Mvvm;

    using Client.Common.UI.Controls.NaturalSorting;

    using WindowsClientApi.Common.UserHandling;

    internal class CameraResourceViewModel : SelectableItemViewModelBase, IFilterable
    {
        /// <summary>
        /// Called on every propagation to get the current selection; it may hold items that are not
        /// cameras, and those are skipped.
        /// </summary>
        private readonly Func<IReadOnlyList<object>> selectedCameras;
        private readonly CameraPrivilegesDto privileges;
        /// <summary>
        /// Role last applied through ApplyRolePrivileges, kept to detect when the role leaves
        /// Monitor.
        /// </summary>
        private RoleTypeDto currentRole;

        public CameraResourceViewModel(CameraPrivilegesDto privileges, RoleTypeDto role, Func<IReadOnlyList<object>> selectedCameras, bool isMultiConfiguration)
        {
            this.privileges = privileges;
            this.selectedCameras = selectedCameras;
            this.currentRole = role;
            // Fixed at construction as 5 or the stored priority, whichever is higher: a stored 8
            // gives 8 and a stored 2 gives 5. Later priority changes do not update it.
            this.PriorityLevelControlMaximum = Math.Max(this.PriorityLevel, 5);
            this.IsMultiConfiguration = isMultiConfiguration;
        }

        public string Name => this.privileges.Name;

        public ComparableName SortableName => new ComparableName(this.privileges.Name);

        /// <summary>
        /// Three-state: false without video, null when video is on but another applicable flag is
        /// off, and true when all are on. Assigning null is ignored.
        /// </summary>
        public bool? HasFullAccess
        {
            get => this.GetHasFullAccess();
            set => this.SetHasFullAccess(value, true);
        }

        public bool HasVideoAccess
        {
            get => this.privileges.Access.Value ?? false;
            set => this.SetHasVideoAccess(value, true);
        }

        public bool IsMultiConfiguration
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool HasPtzAccess
        {
            get => this.privileges.Ptz.Value ?? false;
            set => this.SetHasPtzAccess(value, true);
        }

        public int PriorityLevel
        {
            get => (int)(this.privileges.PtzPriority.Value ?? 0);
            set
            {
                // Zero and negative values store 0, so -3 becomes 0. This setter does not
                // propagate to other selected cameras.
                this.privileges.PtzPriority.Value = value > 0 ? (uint)value : 0;
                this.OnPropertyChanged(nameof(this.PriorityLevel));
            }
        }

        public int PriorityLevelControlMaximum { get; }

        public bool HasAudioInAccess
        {
            get => this.privileges.AudioIn.Value ?? false;
            set => this.SetHasAudioInAccess(value, true);
        }

        public bool HasAudioOutAccess
        {
            get => this.privileges.AudioOut.Value ?? false;
            set => this.SetHasAudioOutAccess(value, true);
        }

        public bool HasManualRecordingAccess
        {
            get => this.privileges.ManualRecording.Value ?? false;
            set => this.SetHasManualRecordingAccess(value, true);
        }

        public bool IsPtzCapable => this.privileges.IsPtzCapable;

        /// <summary>
        /// Entering Monitor sets the priority to 1 each time, and leaving Monitor for another role
        /// sets it to 0. Switching between two roles that are not Monitor leaves the priority
        /// alone.
        /// </summary>
        public void ApplyRolePrivileges(RoleTypeDto role)
        {
            if (role == RoleTypeDto.Monitor)
            {
                this.PriorityLevel = 1;
            }
            else if (this.currentRole == RoleTypeDto.Monitor)
            {
                this.PriorityLevel = 0;
            }

            this.currentRole = role;
        }

        /// <summary>
        /// Only the name is offered to filtering.
        /// </summary>
        public object[] GetFilterableObjects() => new object[] { this.Name };

        private bool? GetHasFullAccess()
        {
            if (!this.HasVideoAccess)
            {
                return false;
            }

            // PTZ counts only on PTZ-capable cameras, so a camera without PTZ can still report
            // full access.
            if (this.privileges.IsPtzCapable && !this.HasPtzAccess ||
                    !this.HasAudioInAccess ||
                    !this.HasAudioOutAccess ||
                    !this.HasManualRecordingAccess)
            {
                return null;
            }

            return true;
        }

        private void SetHasFullAccess(bool? hasVideoAccess, bool shouldNotifySelected)
        {
            if (!hasVideoAccess.HasValue)
            {
                return;
            }

            this.SetHasVideoAccess(hasVideoAccess.Value, false);
            this.SetHasAudioInAccess(hasVideoAccess.Value, false);
            this.SetHasAudioOutAccess(hasVideoAccess.Value, false);
            this.SetHasPtzAccess(hasVideoAccess.Value, false);
            this.SetHasManualRecordingAccess(hasVideoAccess.Value, false);

            // Each other selected camera runs its own full-access cascade rather than copying
            // these flags, so its own PTZ capability and priority reset apply to it.
            this.PropagateToSelected(camera => camera.SetHasFullAccess(hasVideoAccess.Value, false), shouldNotifySelected);
        }

        private void SetHasVideoAccess(bool hasVideoAccess, bool shouldNotifySelected)
        {
            this.privileges.Access.Value = hasVideoAccess;
            // Revoking video clears the dependent flags, while granting it sets nothing else. This
            // is what stops the mutual calls between the setters from recursing without end.
            if (!hasVideoAccess)
            {
                this.SetHasAudioInAccess(false, false);
                this.SetHasAudioOutAccess(false, false);
                this.SetHasPtzAccess(false, false);
                this.SetHasManualRecordingAccess(false, false);
            }

            this.PropagateToSelected(camera => camera.SetHasVideoAccess(hasVideoAccess, false), shouldNotifySelected);
        }

        private void SetHasPtzAccess(bool hasPtzAccess, bool shouldNotifySelected)
        {
            // On a camera without PTZ, the flag and the priority stay untouched, and nothing is
            // propagated or notified, even for a public set.
            if (!this.privileges.IsPtzCapable)
            {
                return;
            }

            // Read before the write so the priority reset below runs only on a real change.
            var hadPtzAccess = this.HasPtzAccess;
            this.privileges.Ptz.Value = hasPtzAccess;
            if (hasPtzAccess && !this.HasVideoAccess)
            {
                this.SetHasVideoAccess(true, false);
            }

            // A PTZ change resets the priority to 0, also through a full-access change or loss of
            // video, even after a Monitor level of 1; setting PTZ to its current value keeps it.
            if (hadPtzAccess != hasPtzAccess)
            {
                this.PriorityLevel = 0;
            }

            this.PropagateToSelected(camera => camera.SetHasPtzAccess(hasPtzAccess, false), shouldNotifySelected);
        }

        private void SetHasAudioInAccess(bool hasAudioInAccess, bool shouldNotifySelected)
        {
            this.privileges.AudioIn.Value = hasAudioInAccess;
            // Granting a dependent flag turns video on without propagating, so the outer call
            // propagates only once.
            if (hasAudioInAccess && !this.HasVideoAccess)
            {
                this.SetHasVideoAccess(true, false);
            }

            this.PropagateToSelected(camera => camera.SetHasAudioInAccess(hasAudioInAccess, false), shouldNotifySelected);
        }

        private void SetHasAudioOutAccess(bool hasAudioOutAccess, bool shouldNotifySelected)
        {
            this.privileges.AudioOut.Value = hasAudioOutAccess;
            if (hasAudioOutAccess && !this.HasVideoAccess)
            {
                this.SetHasVideoAccess(true, false);
            }

            this.PropagateToSelected(camera => camera.SetHasAudioOutAccess(hasAudioOutAccess, false), shouldNotifySelected);
        }

        private void SetHasManualRecordingAccess(bool hasManualRecordingAccessAccess, bool shouldNotifySelected)
        {
            this.privileges.ManualRecording.Value = hasManualRecordingAccessAccess;
            if (hasManualRecordingAccessAccess && !this.HasVideoAccess)
            {
                this.SetHasVideoAccess(true, false);
            }

            this.PropagateToSelected(camera => camera.SetHasManualRecordingAccess(hasManualRecordingAccessAccess, false), shouldNotifySelected);
        }

        private void PropagateToSelected(Action<CameraResourceViewModel> applyToOther, bool shouldNotifySelected)
        {
            // Cascaded calls return here without notifying, so only the outermost call raises
            // NotifyAllPropertiesChanged.
            if (!shouldNotifySelected)
            {
                return;
            }

            var selected = this.selectedCameras();
            // Propagation applies only when this camera is in the selection; editing a camera that
            // is not selected changes only that camera.
            if (selected.Contains(this))
            {
                foreach (var other in selected.OfType<CameraResourceViewModel>().Where(selectedCamera => selectedCamera != this))
                {
                    applyToOther(other);
                    // Each other camera notifies once after its cascade, since its own nested
                    // calls were silenced.
                    other.NotifyAllPropertiesChanged();
                }
            }

            this.NotifyAllPropertiesChanged();
        }
    }
}
