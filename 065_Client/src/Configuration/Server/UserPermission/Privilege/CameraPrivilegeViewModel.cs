/*
 * View model for one camera row in a privilege editor, reading and writing the flags of a
 * CameraPrivilegesDto. Video access is the base right: granting PTZ, audio-in or manual recording
 * switches video on, and removing video clears the other three. When a setter runs with
 * shouldNotifySelected true on a selected row, the same change is repeated on the other selected
 * rows with the flag false. The change therefore spreads one level and does not bounce back. Each
 * change then raises notification for all properties, so derived values such as HasFullAccess
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Privilege
{
    public class CameraPrivilegeViewModel : SelectableItemViewModelBase, IFilterable
    {
        private readonly CameraPrivilegesDto privileges;
        /// <summary>
        /// Called only at propagation time, so it yields the selection as it is at that moment.
        /// Every item must be a CameraPrivilegeViewModel, since the foreach loops cast each one.
        /// </summary>
        private readonly Func<IEnumerable<object>> selectedCameras;

        public CameraPrivilegeViewModel(CameraPrivilegesDto privileges, Func<IEnumerable<object>> selectedCameras)
        {
            Parameter.RequiresNotNull(privileges);
            Parameter.RequiresNotNull(selectedCameras);

            this.privileges = privileges;
            this.selectedCameras = selectedCameras;
        }

        public string Name
        {
            get { return privileges.Name; }
        }

        /// <summary>
        /// Three-state: true, false or null (mixed); assigning null changes nothing.
        /// </summary>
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

        public bool HasVideoAccess
        {
            get
            {
                // An unset flag on the DTO reads as no access.
                return privileges.Access.Value ?? false;
            }
            set
            {
                SetHasVideoAccess(value, shouldNotifySelected: true);
            }
        }

        public bool HasPtzAccess
        {
            get
            {
                return privileges.Ptz.Value ?? false;
            }
            set
            {
                SetHasPtzAccess(value, shouldNotifySelected: true);
            }
        }

        public bool HasAudioInAccess
        {
            get
            {
                return privileges.AudioIn.Value ?? false;
            }
            set
            {
                SetHasAudioInAccess(value, shouldNotifySelected: true);
            }
        }

        public bool HasManualRecordingAccess
        {
            get
            {
                return privileges.ManualRecording.Value ?? false;
            }
            set
            {
                SetHasManualRecordingAccess(value, shouldNotifySelected: true);
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so the PTZ column keeps its space for cameras without PTZ.
        /// </summary>
        public Visibility MechanicalPtzVisibility => privileges.IsPtzCapable ? Visibility.Visible : Visibility.Hidden;

        public Visibility AudioVisibility => privileges.IsAudioInCapable ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// False when video is off. Null when any right the camera supports is missing, otherwise
        /// true. Example: video on and an audio-capable camera with audio off gives null. The same
        /// camera with audio on, no PTZ capability and manual recording on gives true.
        /// </summary>
        private bool? GetHasFullAccess
        {
            get
            {
                if (!HasVideoAccess)
                {
                    return false;
                }

                return (privileges.IsAudioInCapable && !HasAudioInAccess) || (privileges.IsPtzCapable && !HasPtzAccess) || !HasManualRecordingAccess ? (bool?)null : true;
            }
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { Name };
        }

        /// <summary>
        /// The argument is applied to all four rights, and a null value is ignored. The sub-right
        /// setters skip unsupported capabilities, so granting full access on a camera without PTZ
        /// leaves its PTZ flag as it was.
        /// </summary>
        public void SetHasFullAccess(bool? hasVideoAccess, bool shouldNotifySelected)
        {
            if (hasVideoAccess != null)
            {
                SetHasVideoAccess(hasVideoAccess.Value, shouldNotifySelected: false);
                SetHasAudioInAccess(hasVideoAccess.Value, shouldNotifySelected: false);
                SetHasPtzAccess(hasVideoAccess.Value, shouldNotifySelected: false);
                SetHasManualRecordingAccess(hasVideoAccess.Value, shouldNotifySelected: false);
                if (shouldNotifySelected && IsSelected)
                {
                    // Each other selected row runs the whole SetHasFullAccess itself, so its own
                    // capabilities decide which flags change.
                    foreach (CameraPrivilegeViewModel cameraPrivilegeViewModel in selectedCameras())
                    {
                        if (cameraPrivilegeViewModel != this)
                        {
                            cameraPrivilegeViewModel.SetHasFullAccess(hasVideoAccess.Value, shouldNotifySelected: false);
                        }
                    }
                }
            }
        }

        public void SetHasVideoAccess(bool hasVideoAccess, bool shouldNotifySelected)
        {
            privileges.Access.Value = hasVideoAccess;
            // Clearing video cascades to the dependent rights; granting video leaves them as they
            // are.
            if (!hasVideoAccess)
            {
                SetHasAudioInAccess(false, shouldNotifySelected: false);
                SetHasPtzAccess(false, shouldNotifySelected: false);
                SetHasManualRecordingAccess(false, shouldNotifySelected: false);
            }

            if (shouldNotifySelected && IsSelected)
            {
                foreach (CameraPrivilegeViewModel cameraPrivilegeViewModel in selectedCameras())
                {
                    if (cameraPrivilegeViewModel != this)
                    {
                        cameraPrivilegeViewModel.SetHasVideoAccess(hasVideoAccess, shouldNotifySelected: false);
                    }
                }
            }
            NotifyAllPropertiesChanged();
        }

        public void SetHasPtzAccess(bool hasPtzAccess, bool shouldNotifySelected)
        {
            // On a camera without PTZ capability the call does nothing. It raises no notification
            // and does not pass the change to other selected rows.
            if (privileges.IsPtzCapable)
            {
                privileges.Ptz.Value = hasPtzAccess;
                // Example: granting PTZ while video is off switches video on too, without
                // propagation. This method passes the PTZ change on itself, and each receiving row
                // then switches on its own video.
                if (hasPtzAccess && !HasVideoAccess)
                {
                    SetHasVideoAccess(true, shouldNotifySelected: false);
                }

                if (shouldNotifySelected && IsSelected)
                {
                    foreach (CameraPrivilegeViewModel cameraPrivilegeViewModel in selectedCameras())
                    {
                        if (cameraPrivilegeViewModel != this)
                        {
                            cameraPrivilegeViewModel.SetHasPtzAccess(hasPtzAccess, shouldNotifySelected: false);
                        }
                    }
                }
                NotifyAllPropertiesChanged();
            }
        }

        public void SetHasAudioInAccess(bool hasAudioInAccess, bool shouldNotifySelected)
        {
            if (privileges.IsAudioInCapable)
            {
                privileges.AudioIn.Value = hasAudioInAccess;
                if (hasAudioInAccess && !HasVideoAccess)
                {
                    SetHasVideoAccess(true, shouldNotifySelected: false);
                }

                if (shouldNotifySelected && IsSelected)
                {
                    foreach (CameraPrivilegeViewModel cameraPrivilegeViewModel in selectedCameras())
                    {
                        if (cameraPrivilegeViewModel != this)
                        {
                            cameraPrivilegeViewModel.SetHasAudioInAccess(hasAudioInAccess, shouldNotifySelected: false);
                        }
                    }
                }
                NotifyAllPropertiesChanged();
            }
        }

        public void SetHasManualRecordingAccess(bool hasManualRecordingAccessAccess, bool shouldNotifySelected)
        {
            // Manual recording has no capability check, so unlike PTZ and audio-in it is always
            // written.
            privileges.ManualRecording.Value = hasManualRecordingAccessAccess;
            if (hasManualRecordingAccessAccess && !HasVideoAccess)
            {
                SetHasVideoAccess(true, shouldNotifySelected: false);
            }

            if (shouldNotifySelected && IsSelected)
            {
                foreach (CameraPrivilegeViewModel cameraPrivilegeViewModel in selectedCameras())
                {
                    if (cameraPrivilegeViewModel != this)
                    {
                        cameraPrivilegeViewModel.SetHasManualRecordingAccess(hasManualRecordingAccessAccess, shouldNotifySelected: false);
                    }
                }
            }
            NotifyAllPropertiesChanged();
        }
    }
}
