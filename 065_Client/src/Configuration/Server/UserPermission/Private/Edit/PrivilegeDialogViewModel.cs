/*
 * Edits one CompositePrivilegesDto in a dialog. The constructor wraps its camera, IO port and view
 * privileges in child view models, nests the view privileges into a tree using folder layouts from
 * the view cache, and turns the stored playback limit into editable text. The role properties all
 * go through SetSelectedRole. It rewrites the access flags on the children and the playback,
 * export, incident and snapshot flags on the DTO, then stores the new role index and refreshes
 * every binding. The DTO is the shared state: most flags read and write straight through to it.
 * OnValidate refuses a dialog with no role, and OnOk writes the limit text back only for a limited
 * Operator.
 */
namespace Client.Configuration.Server.UserPermission.Private.Edit
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;

    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.Validation;

    using Client.Common.Cache.Views;
    using Client.Common.UI;
    using Client.Common.UI.ValidationRules;
    using Client.Properties;
    using Client.Views.Data;

    using WindowsClientApi.Common.UserHandling;

    /// <summary>
    /// Most state lives in the DTO or in the base class property store; the only plain fields are
    /// the cache service and the flat view privilege list.
    /// </summary>
    public class PrivilegeDialogViewModel : DialogViewModelBase
    {
        private readonly IViewCacheService viewCacheService;

        /// <summary>
        /// Flat list of every view privilege, including nested ones; ViewPrivilegesRoot holds only
        /// the top-level entries, and the rest are reached through Children.
        /// </summary>
        private readonly IList<ViewPrivilegeViewModel> viewPrivileges;

        public PrivilegeDialogViewModel(CompositePrivilegesDto privileges, IViewCacheService viewCacheService)
        {
            this.viewCacheService = viewCacheService;

            this.CompositePrivileges = privileges;

            this.SelectedCameraViewModels = new ObservableCollection<object>();

            this.SelectedIOViewModels = new ObservableCollection<object>();

            // IO privileges with a null or empty name get no view model, so they never appear in
            // the dialog. Each child receives a getter for the selected collection rather than the
            // collection itself.
            this.IOPrivileges = this.CompositePrivileges.IOPortPrivileges.Where(privilege => !string.IsNullOrEmpty(privilege.Name)).Select(privilege => new IOPrivilegeViewModel(privilege, () => this.SelectedIOViewModels)).ToList();

            if (this.CompositePrivileges?.AffectedIdentities?.Count > 1)
            {
                this.IsMultiConfiguration = true;
            }

            // Each camera view model gets this dialog's NotifyAllPropertiesChanged as a callback,
            // so a change inside it can refresh derived values such as HasPtz.
            this.CameraPrivileges = this.CompositePrivileges.CameraPrivileges.Select(
                privilege => new CameraPrivilegeViewModel(privilege, () => this.SelectedCameraViewModels, this.NotifyAllPropertiesChanged, this.IsMultiConfiguration)).ToList();

            this.viewPrivileges = this.CompositePrivileges.ViewPrivileges.Select(privilege => new ViewPrivilegeViewModel(privilege)).ToList();

            // Must run after viewPrivileges is filled, because it searches that list for children.
            this.BuildViewPrivilegesStructure();
            this.CameraAdvancedModeCommand = new RelayCommand(this.ChangeCameraMode);
            this.IOAdvancedModeCommand = new RelayCommand(this.ChangeIOMode);

            this.CameraModeText = Resources.Advanced;
            this.IOModeText = Resources.Advanced;
            this.ViewModeText = Resources.Advanced;

            // PlaybackLimit is nullable (OnOk stores null into it), so a missing limit becomes an
            // empty string here rather than "0".
            var limit = privileges.PlaybackPrivileges.PlaybackLimit.Value;

            this.PlaybackLimitation = limit.ToString();

            // Registered after PlaybackLimitation has its first value and after the role can be
            // read, since the rule's condition depends on IsOperator.
            this.ConfigureValidators();

            // The role is read from the DTO, so when an existing Operator or Administrator is
            // opened, the edit column is shown for every view privilege.
            if (this.IsOperator || this.IsAdministrator)
            {
                foreach (var viewPrivilege in this.viewPrivileges)
                {
                    viewPrivilege.ShowEdit = true;
                }
            }
        }

        public CompositePrivilegesDto CompositePrivileges { get; private set; }

        public ICommand CameraAdvancedModeCommand { get; private set; }

        public ICommand IOAdvancedModeCommand { get; private set; }

        public ICommand ViewAdvancedModeCommand { get; private set; }

        /// <summary>
        /// Setting this to false does not clear the role, because SetSelectedRole only acts on
        /// true. It still raises change notification for all properties.
        /// </summary>
        public bool IsAdministrator
        {
            get
            {
                return this.SelectedRole == RoleTypeDto.Administrator;
            }

            set
            {
                this.SetSelectedRole(value, RoleTypeDto.Administrator);
            }
        }

        public bool IsOperator
        {
            get
            {
                return this.SelectedRole == RoleTypeDto.Operator;
            }

            set
            {
                this.SetSelectedRole(value, RoleTypeDto.Operator);
            }
        }

        /// <summary>
        /// Computed on each read, so bindings see a new value only when a change notification is
        /// raised, for example through the callback passed to the camera view models.
        /// </summary>
        public bool HasPtz
        {
            get
            {
                return this.CameraPrivileges.Any(item => item.HasPtzAccess);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is multi configuration.
        /// </summary>
        public bool IsMultiConfiguration
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Unlike the three playback flags below, this setter raises change notification only for
        /// itself.
        /// </summary>
        public bool? IsPlaybackLimited
        {
            get
            {
                return this.CompositePrivileges.PlaybackPrivileges.IsPlaybackLimited.Value;
            }

            set
            {
                this.CompositePrivileges.PlaybackPrivileges.IsPlaybackLimited.Value = value;
                this.OnPropertiesChanged(() => this.IsPlaybackLimited);
            }
        }

        /// <summary>
        /// Held on the view model rather than in the DTO, and parsed into PlaybackLimit only in
        /// OnOk.
        /// </summary>
        public string PlaybackLimitation
        {
            get
            {
                return this.Property(() => this.PlaybackLimitation);
            }

            set
            {
                this.Property(() => this.PlaybackLimitation, value);
            }
        }

        public bool? IsExportPrevented
        {
            get
            {
                return this.CompositePrivileges.PlaybackPrivileges.IsExportPrevented.Value;
            }

            set
            {
                this.CompositePrivileges.PlaybackPrivileges.IsExportPrevented.Value = value;
                this.NotifyAllPropertiesChanged();
            }
        }

        public bool? IsIncidentReportEnabled
        {
            get
            {
                return this.CompositePrivileges.PlaybackPrivileges.IsIncidentReportEnabled.Value;
            }

            set
            {
                this.CompositePrivileges.PlaybackPrivileges.IsIncidentReportEnabled.Value = value;
                this.NotifyAllPropertiesChanged();
            }
        }

        public bool? IsSnapshotPrevented
        {
            get
            {
                return this.CompositePrivileges.SnapshotPrivileges.IsSnapshotPrevented.Value;
            }

            set
            {
                this.CompositePrivileges.SnapshotPrivileges.IsSnapshotPrevented.Value = value;
                this.NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// IsSearchControlEnabled is its inverse, so it is notified here too.
        /// </summary>
        public bool IsPlaybackTabVisible
        {
            get
            {
                return this.Property(() => this.IsPlaybackTabVisible);
            }

            set
            {
                this.Property(() => this.IsPlaybackTabVisible, value);
                this.OnPropertiesChanged(() => this.IsSearchControlEnabled);
            }
        }

        public bool IsViewer
        {
            get
            {
                return this.SelectedRole == RoleTypeDto.Viewer;
            }

            set
            {
                this.SetSelectedRole(value, RoleTypeDto.Viewer);
            }
        }

        /// <summary>
        /// False only for Administrator, whose access is forced to full by SetAccessPrivileges.
        /// </summary>
        public bool IsTabsEnabled
        {
            get
            {
                return this.SelectedRole != RoleTypeDto.Administrator;
            }
        }

        public bool IsSearchControlEnabled
        {
            get
            {
                return !this.IsPlaybackTabVisible;
            }
        }

        public string SelectedRoleDescription
        {
            get
            {
                switch (this.SelectedRole)
                {
                    case RoleTypeDto.None:
                        {
                            return Resources.UserPrivileges_RoleTypeNone;
                        }

                    case RoleTypeDto.Administrator:
                        {
                            return Resources.UserPrivileges_RoleTypeAdministrator;
                        }

                    case RoleTypeDto.Operator:
                        {
                            return Resources.UserPrivileges_RoleTypeOperator;
                        }

                    case RoleTypeDto.Viewer:
                        {
                            return Resources.UserPrivileges_RoleTypeViewer;
                        }

                    // Reached only for a value outside the four named roles: it logs the value and
                    // shows no description.
                    default:
                        {
                            Log.Error("Unknown role type for description: " + this.SelectedRole);
                            return string.Empty;
                        }
                }
            }
        }

        public string SelectedRoleTitle
        {
            get
            {
                switch (this.SelectedRole)
                {
                    case RoleTypeDto.None:
                        {
                            return Resources.None;
                        }

                    case RoleTypeDto.Administrator:
                        {
                            return Resources.Administrator;
                        }

                    case RoleTypeDto.Operator:
                        {
                            return Resources.Operator;
                        }

                    case RoleTypeDto.Viewer:
                        {
                            return Resources.Viewer;
                        }

                    default:
                        {
                            Log.Error("Unknown role type for title: " + this.SelectedRole);
                            return string.Empty;
                        }
                }
            }
        }

        public IList<IOPrivilegeViewModel> IOPrivileges
        {
            get
            {
                return this.Property(() => this.IOPrivileges);
            }

            private set
            {
                this.Property(() => this.IOPrivileges, value);
            }
        }

        public IList<CameraPrivilegeViewModel> CameraPrivileges
        {
            get
            {
                return this.Property(() => this.CameraPrivileges);
            }

            private set
            {
                this.Property(() => this.CameraPrivileges, value);
            }
        }

        public ObservableCollection<ViewPrivilegeViewModelBase> ViewPrivilegesRoot
        {
            get
            {
                return this.Get<ObservableCollection<ViewPrivilegeViewModelBase>>();
            }

            private set
            {
                this.Set(value);
            }
        }

        public ObservableCollection<object> SelectedCameraViewModels { get; private set; }

        public ObservableCollection<object> SelectedIOViewModels { get; private set; }

        public bool IsShowingCameraAdvancedMode
        {
            get
            {
                return this.Property(() => this.IsShowingCameraAdvancedMode);
            }

            set
            {
                this.Property(() => this.IsShowingCameraAdvancedMode, value);
            }
        }

        /// <summary>
        /// Same condition as HasPtz: true as soon as any camera grants PTZ access.
        /// </summary>
        public bool IsShowingPtzPriority
        {
            get
            {
                return this.CameraPrivileges.Any(item => item.HasPtzAccess);
            }
        }

        public bool IsShowingIOAdvancedMode
        {
            get
            {
                return this.Property(() => this.IsShowingIOAdvancedMode);
            }

            set
            {
                this.Property(() => this.IsShowingIOAdvancedMode, value);
            }
        }

        /// <summary>
        /// Holds the label for the mode to switch to, so it starts as the advanced label while the
        /// simple view is shown.
        /// </summary>
        public string CameraModeText
        {
            get
            {
                return this.Property(() => CameraModeText);
            }

            set
            {
                this.Property(() => this.CameraModeText, value);
            }
        }

        public string IOModeText
        {
            get
            {
                return this.Property(() => this.IOModeText);
            }

            set
            {
                this.Property(() => this.IOModeText, value);
            }
        }

        public string ViewModeText
        {
            get
            {
                return this.Property(() => this.ViewModeText);
            }

            set
            {
                this.Property(() => this.ViewModeText, value);
            }
        }

        /// <summary>
        /// Set by OnValidate when no role is chosen. It is cleared only in SetAccessPrivileges,
        /// that is, when switching to or from Administrator.
        /// </summary>
        public bool HasSelectedRoleError
        {
            get
            {
                return this.Property(() => HasSelectedRoleError);
            }

            set
            {
                this.Property(() => HasSelectedRoleError, value);
            }
        }

        /// <summary>
        /// Uses the same condition as the validator, so int.Parse only runs on text the rule has
        /// checked. For example, an Operator limited to "30" stores 30. Any other case, such as a
        /// Viewer, stores IsPlaybackLimited false and a null limit.
        /// </summary>
        protected override bool OnOk()
        {
            Log.Info("ControlEvent - OnOk.");

            if (this.IsOperator && this.IsPlaybackLimited == true)
            {
                this.CompositePrivileges.PlaybackPrivileges.PlaybackLimit.Value = int.Parse(this.PlaybackLimitation, CultureInfo.CurrentCulture);
            }
            else
            {
                this.CompositePrivileges.PlaybackPrivileges.IsPlaybackLimited.Value = false;
                this.CompositePrivileges.PlaybackPrivileges.PlaybackLimit.Value = null;
            }

            return base.OnOk();
        }

        /// <summary>
        /// A missing role fails before the base validators run, and it sets the error flag the view
        /// can bind to.
        /// </summary>
        protected override bool OnValidate()
        {
            if (this.SelectedRole == RoleTypeDto.None)
            {
                this.HasSelectedRoleError = true;
                return false;
            }

            return base.OnValidate();
        }

        /// <summary>
        /// SelectedRole.Value is matched against each available role's Index field, not its
        /// position in the list. If no index matches, the role reads as None.
        /// </summary>
        private RoleTypeDto SelectedRole
        {
            get
            {
                var selectedIndex = this.CompositePrivileges.SelectedRole.Value;
                var selectedRole = this.CompositePrivileges.AvailableRoles.FirstOrDefault(dto => dto.Index == selectedIndex);

                return selectedRole == null ? RoleTypeDto.None : selectedRole.RoleTypeDto;
            }

            set
            {
                // If the role type is not among AvailableRoles, the stored index stays unchanged
                // and the role reads as before.
                var selectedRole = this.CompositePrivileges.AvailableRoles.FirstOrDefault(dto => dto.RoleTypeDto == value);
                if (selectedRole != null)
                {
                    this.CompositePrivileges.SelectedRole.Value = selectedRole.Index;
                }
            }
        }

        /// <summary>
        /// Toggles the camera view between simple and advanced. The label then names the other
        /// mode, so the simple-mode label is shown while the advanced view is open.
        /// </summary>
        private void ChangeCameraMode(object parameter)
        {
            this.IsShowingCameraAdvancedMode = !this.IsShowingCameraAdvancedMode;
            if (this.IsShowingCameraAdvancedMode)
            {
                this.CameraModeText = Resources.PrivilegeDialog_SimpleMode;
            }
            else
            {
                this.CameraModeText = Resources.Advanced;
            }
        }

        private void ChangeIOMode(object parameter)
        {
            this.IsShowingIOAdvancedMode = !this.IsShowingIOAdvancedMode;
            if (this.IsShowingIOAdvancedMode)
            {
                this.IOModeText = Resources.PrivilegeDialog_SimpleMode;
            }
            else
            {
                this.IOModeText = Resources.Advanced;
            }
        }

        private void SetSelectedRole(bool isSelected, RoleTypeDto selectedRole)
        {
            if (isSelected && this.SelectedRole != selectedRole)
            {
                if (selectedRole == RoleTypeDto.Administrator)
                {
                    this.SetAccessPrivileges(true);
                    foreach (var cameraPrivilegeViewModel in this.CameraPrivileges)
                    {
                        // Administrators get PTZ priority level "1" on every camera.
                        cameraPrivilegeViewModel.PriorityLevel = new PtzPriorityListItem("1");
                    }
                }
                else if (this.SelectedRole == RoleTypeDto.Administrator)
                {
                    this.SetAccessPrivileges(false);
                }

                if (selectedRole == RoleTypeDto.Operator)
                {
                    this.IsPlaybackLimited = false;
                    this.IsExportPrevented = false;
                    this.IsIncidentReportEnabled = false;
                    this.IsSnapshotPrevented = false;
                }

                if (selectedRole == RoleTypeDto.Viewer)
                {
                    foreach (var viewPrivilege in this.viewPrivileges)
                    {
                        viewPrivilege.HasEditAccess = false;
                        viewPrivilege.ShowEdit = false;
                    }

                    this.IsPlaybackLimited = false;
                    this.IsExportPrevented = true;
                    this.IsIncidentReportEnabled = false;
                    this.IsSnapshotPrevented = false;
                }
                else if (this.SelectedRole == RoleTypeDto.None || this.SelectedRole == RoleTypeDto.Viewer)
                {
                    foreach (var viewPrivilege in this.viewPrivileges)
                    {
                        viewPrivilege.ShowEdit = true;
                    }
                }

                // Stored last, because the branches above compare against the previous role.
                this.SelectedRole = selectedRole;
            }

            // Runs even when nothing changed, for example when a role is unchecked, so
            // role-dependent bindings always refresh.
            this.NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// On grant, cameras, IO ports and views all get full access, including edit rights on
        /// views. On revoke, only full and watch access are cleared; the view edit flags stay as
        /// they were. Incident reports follow hasAccess, and the other three playback flags are
        /// cleared in both cases.
        /// </summary>
        private void SetAccessPrivileges(bool hasAccess)
        {
            this.HasSelectedRoleError = false;
            foreach (var cameraPrivilege in this.CameraPrivileges)
            {
                cameraPrivilege.HasFullAccess = hasAccess;
            }

            foreach (var ioPrivilege in this.IOPrivileges)
            {
                ioPrivilege.HasFullAccess = hasAccess;
            }

            foreach (var viewPrivilege in this.viewPrivileges)
            {
                viewPrivilege.HasWatchAccess = hasAccess;
                if (hasAccess)
                {
                    viewPrivilege.ShowEdit = true;
                    viewPrivilege.HasEditAccess = true;
                }
            }

            this.IsPlaybackLimited = false;
            this.IsExportPrevented = false;
            this.IsSnapshotPrevented = false;
            this.IsIncidentReportEnabled = hasAccess;
        }

        /// <summary>
        /// The positive-integer rule applies to PlaybackLimitation only while the condition holds,
        /// that is, for an Operator with playback limited. It carries separate messages for a value
        /// that is not a positive integer and for one above the maximum.
        /// </summary>
        private void ConfigureValidators()
        {
            this.RegisterValidators(
                () => this.PlaybackLimitation,
                () => { return this.IsOperator && this.IsPlaybackLimited == true; },
                new PositiveIntegerValidationRule(
                    Resources.ValidationRuleMessage_EnterPositiveInteger,
                    Resources.ValidationRuleMessage_EnterIntegerSmallerThanMax));
        }

        /// <summary>
        /// Each privilege is looked up in its server's layout. If it is a folder with items, each
        /// child found in the flat list by view id and server id is linked in both directions. The
        /// root then gets a header row followed by every privilege left without a parent.
        /// </summary>
        private void BuildViewPrivilegesStructure()
        {
            // Create the parent-child relationships based on the 'contains/contained in' relationship.
            foreach (var viewPrivilege in this.viewPrivileges)
            {
                // An unknown server or a missing layout item leaves the privilege as a leaf.
                var layoutItem = this.viewCacheService.GetServerRoot(viewPrivilege.ServerId)?.FindLayoutItemByViewFrameId(viewPrivilege.ViewId);
                var folderViewFrame = layoutItem?.ViewFrame as FolderViewFrame;
                if (folderViewFrame != null && folderViewFrame.LayoutItems.Any())
                {
                    foreach (var childLayoutItem in folderViewFrame.LayoutItems)
                    {
                        if (childLayoutItem.ViewFrame == null)
                        {
                            //// This was an empty layout item, ignore.
                            continue;
                        }

                        var childPrivilege = this.viewPrivileges.FirstOrDefault(
                            v => v.ViewId == childLayoutItem.ViewFrame.Id && v.ServerId == childLayoutItem.ViewFrame.ServerId);
                        if (childPrivilege == null)
                        {
                            // Camera frames inside a folder have no view privilege of their own,
                            // so they are skipped without logging.
                            if (childLayoutItem.ViewFrame is CameraViewFrame)
                            {
                                //// We do not transfer camera view frame privileges.
                                continue;
                            }

                            // Any other child with no matching privilege is logged and left out of
                            // the tree.
                            Log.Error(
                                "No privilege found for view {0} id {1}",
                                childLayoutItem.ViewFrame.Name,
                                childLayoutItem.ViewFrame.Id);

                            continue;
                        }

                        childPrivilege.Parent = viewPrivilege;
                        viewPrivilege.Children.Add(childPrivilege);
                    }
                }
            }

            // The header row goes in first, so it is always the first entry of the root list.
            this.ViewPrivilegesRoot = new ObservableCollection<ViewPrivilegeViewModelBase>()
            {
                new ViewPrivilegeHeaderViewModel()
            };

            // Add all view privileges that have no parent into the root.
            foreach (var viewPrivilege in this.viewPrivileges.Where(viewPrivilege => viewPrivilege.Parent == null))
            {
                this.ViewPrivilegesRoot.Add(viewPrivilege);
            }
        }
    }
}
