/*
 * Holds the system-wide privilege settings for one identity, combining a role with an optional
 * CompositePrivilegesDto. Each setting getter checks the role first: Administrator and often
 * Viewer force a fixed value, while other roles read the stored privilege, falling back to a
 * default when no DTO is loaded. Setters write to the DTO only when one is loaded and do not
 * change a role-forced result. ParsePrivileges loads both, ApplyRolePrivileges changes only the
 * role and keeps the DTO, and Clear drops both; each then raises change notifications for all
 * properties.
 */
using Telvonex.UI.Mvvm;

using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels
{
    internal class SystemSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Shown as the limit when no privileges are loaded and the role is not Viewer.
        /// </summary>
        private const int DefaultPlaybackLimit = 15;

        public SystemSettingsViewModel()
        {
            // default to most restrictive role because server is supposed to validate
            this.Role = RoleTypeDto.None;
        }

        public bool IsSnapshotPrevented
        {
            // Only Administrator is forced, to false; Viewer and other roles read the stored
            // value, which is false when no DTO is loaded.
            get => this.Role == RoleTypeDto.Administrator ? false : (this.Privileges?.SnapshotPrivileges.IsSnapshotPrevented.Value).GetValueOrDefault();
            set
            {
                if (this.Privileges != null)
                {
                    this.Privileges.SnapshotPrivileges.IsSnapshotPrevented.Value = value;
                }
            }
        }

        public bool IsExportPrevented
        {
            // Unlike the other flags, the fallback with no DTO is true, so export reads as
            // prevented until privileges are loaded.
            get => this.Role switch
            {
                RoleTypeDto.Administrator => false,
                RoleTypeDto.Viewer => true,
                _ => (this.Privileges?.PlaybackPrivileges.IsExportPrevented.Value).GetValueOrDefault(true)
            };
            set
            {
                if (this.Privileges != null)
                {
                    this.Privileges.PlaybackPrivileges.IsExportPrevented.Value = value;
                }
            }
        }

        public bool IsIncidentReportEnabled
        {
            // Opposite sense to the Prevented flags: Administrator is forced on and Viewer off.
            get => this.Role switch
            {
                RoleTypeDto.Administrator => true,
                RoleTypeDto.Viewer => false,
                _ => (this.Privileges?.PlaybackPrivileges.IsIncidentReportEnabled.Value).GetValueOrDefault()
            };
            set
            {
                if (this.Privileges != null)
                {
                    this.Privileges.PlaybackPrivileges.IsIncidentReportEnabled.Value = value;
                }
            }
        }

        public bool IsDetailedDeviceInfoApiAccessEnabled
        {
            // The Operator arm and the default arm read the same stored value, so only
            // Administrator is forced; with no DTO every other role gets false.
            get => this.Role switch
            {
                RoleTypeDto.Administrator => true,
                RoleTypeDto.Operator => (this.Privileges?.SystemPrivileges.IsDetailedDeviceInfoApiAccessEnabled.Value).GetValueOrDefault(),
                _ => (this.Privileges?.SystemPrivileges.IsDetailedDeviceInfoApiAccessEnabled.Value).GetValueOrDefault()
            };
            set
            {
                if (this.Privileges != null)
                {
                    this.Privileges.SystemPrivileges.IsDetailedDeviceInfoApiAccessEnabled.Value = value;
                }
            }
        }

        public bool IsPlaybackLimited
        {
            get => this.Role switch
            {
                RoleTypeDto.Administrator => false,
                RoleTypeDto.Viewer => true,
                _ => (this.Privileges?.PlaybackPrivileges.IsPlaybackLimited.Value).GetValueOrDefault()
            };
            set
            {
                if (this.Privileges != null)
                {
                    // Unlike most setters here, this one raises its own change notification and
                    // copies the new flag into the ValueChanged field of the PlaybackLimit entry.
                    this.Privileges.PlaybackPrivileges.IsPlaybackLimited.Value = value;
                    this.OnPropertyChanged(nameof(this.IsPlaybackLimited));
                    this.Privileges.PlaybackPrivileges.PlaybackLimit.ValueChanged = value;
                }
            }
        }

        public int PlaybackLimit
        {
            // Viewer always gets 0; other roles, Administrator included, get the stored limit, or
            // 15 when no DTO is loaded, so an Operator with nothing loaded shows 15.
            get => this.Role == RoleTypeDto.Viewer ? 0 : (this.Privileges?.PlaybackPrivileges.PlaybackLimit.Value).GetValueOrDefault(DefaultPlaybackLimit);
            set
            {
                if (this.Privileges != null)
                {
                    this.Privileges.PlaybackPrivileges.PlaybackLimit.Value = value;
                }
                // Raised even when no DTO is loaded, so bindings re-read the getter and show the
                // computed value again.
                this.OnPropertyChanged(nameof(this.PlaybackLimit));
            }
        }

        public bool IsLogsPrevented
        {
            get => this.Role switch
            {
                RoleTypeDto.Administrator => false,
                RoleTypeDto.Viewer => true,
                _ => (this.Privileges?.LogsPrivileges.IsLogsPrevented.Value).GetValueOrDefault()
            };
            set
            {
                if (this.Privileges != null)
                {
                    this.Privileges.LogsPrivileges.IsLogsPrevented.Value = value;
                }
            }
        }

        public bool IsDataSearchPrevented
        {
            get => this.Role switch
            {
                RoleTypeDto.Administrator => false,
                RoleTypeDto.Viewer => true,
                _ => (this.Privileges?.DataSearchPrivileges.IsDataSearchPrevented.Value).GetValueOrDefault()
            };
            set
            {
                if (this.Privileges != null)
                {
                    this.Privileges.DataSearchPrivileges.IsDataSearchPrevented.Value = value;
                }
            }
        }

        /// <summary>
        /// These capability flags depend only on Role, not on the stored privileges; with Role
        /// None, the constructor default, every one of them is false.
        /// </summary>
        public bool IsAdministrator => this.Role == RoleTypeDto.Administrator;
        public bool IsOperator => this.Role == RoleTypeDto.Operator;
        public bool IsOperatorOrViewer => this.Role is RoleTypeDto.Operator or RoleTypeDto.Viewer;
        public bool ManageSystem => this.Role == RoleTypeDto.Administrator;
        public bool ManageCameras => this.Role == RoleTypeDto.Administrator;
        public bool ManageUsers => this.Role == RoleTypeDto.Administrator;
        public bool ManageIO => this.Role == RoleTypeDto.Administrator;
        public bool AddExternalData => this.Role == RoleTypeDto.Administrator;

        public bool SetIO => this.Role == RoleTypeDto.Administrator ||
            this.Role == RoleTypeDto.Operator ||
            this.Role == RoleTypeDto.Viewer;

        public bool AccessLiveVideo => this.Role == RoleTypeDto.Administrator ||
            this.Role == RoleTypeDto.Operator ||
            this.Role == RoleTypeDto.Viewer;

        public bool AccessRecordedVideo => this.Role == RoleTypeDto.Administrator ||
            this.Role == RoleTypeDto.Operator;

        public bool AccessIO => this.Role == RoleTypeDto.Administrator ||
            this.Role == RoleTypeDto.Operator ||
            this.Role == RoleTypeDto.Viewer;

        public bool AccessViews => this.Role == RoleTypeDto.Administrator ||
            this.Role == RoleTypeDto.Operator ||
            this.Role == RoleTypeDto.Viewer;

        public bool EditBookmarks => this.Role == RoleTypeDto.Administrator ||
            this.Role == RoleTypeDto.Operator;

        public bool EditViews => this.Role == RoleTypeDto.Administrator ||
            this.Role == RoleTypeDto.Operator;

        public bool LockRecordings => this.Role == RoleTypeDto.Administrator ||
            this.Role == RoleTypeDto.Operator;

        /// <summary>
        /// Private, so the role changes only through ParsePrivileges, ApplyRolePrivileges and
        /// Clear, each of which notifies all bindings afterward.
        /// </summary>
        private RoleTypeDto Role { get; set; }

        private CompositePrivilegesDto Privileges { get; set; }

        public void ParsePrivileges(CompositePrivilegesDto privileges, RoleTypeDto role)
        {
            this.Privileges = privileges;
            this.Role = role;
            this.NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Keeps the loaded DTO, so switching from Viewer to Operator shows the stored values for
        /// Operator again instead of role-forced ones.
        /// </summary>
        public void ApplyRolePrivileges(RoleTypeDto role)
        {
            this.Role = role;
            this.NotifyAllPropertiesChanged();
        }

        public void Clear()
        {
            this.Privileges = null;
            this.Role = RoleTypeDto.None;
            this.NotifyAllPropertiesChanged();
        }
    }
}
