/*
 * Edits a composite privileges record in place for a permission dialog. The constructor wraps IO
 * and camera privileges in child view models that share selection collections with this dialog.
 * Role checkboxes map onto the record's selected role index through its AvailableRoles list, and
 * choosing or leaving Administrator grants or revokes full access on every child. Playback limit
 * text is kept apart from the record and parsed back only in OnOk. Validation blocks OK while no
 * role is chosen and checks the limit text only for an Operator with limited playback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.Privilege
{
	public class PrivilegeDialogViewModel : DialogViewModelBase
	{
		public PrivilegeDialogViewModel(CompositePrivilegesDto privileges)
		{
			CompositePrivileges = privileges;

			// The collections must exist before the child view models are built, since each child
			// gets a lambda that returns one of them.
			SelectedCameraViewModels = new ObservableCollection<object>();
			SelectedIOViewModels = new ObservableCollection<object>();

			// IO privileges with a null or empty name are left out, while every camera privilege
			// is wrapped.
			IOPrivileges = CompositePrivileges.IOPortPrivileges.Where(privilege => !string.IsNullOrEmpty(privilege.Name)).Select(privilege => new IOPrivilegeViewModel(privilege, () => SelectedIOViewModels)).ToList();
			CameraPrivileges = CompositePrivileges.CameraPrivileges.Select(privilege => new CameraPrivilegeViewModel(privilege, () => SelectedCameraViewModels)).ToList();

			CameraAdvancedModeCommand = new RelayCommand(ChangeCameraMode);
			IOAdvancedModeCommand = new RelayCommand(ChangeIOMode);

			CameraModeText = Resources.PrivilegeDialog_AdvancedMode;
			IOModeText = Resources.PrivilegeDialog_AdvancedMode;

			// The limit is edited as text in this property and is written back to the record only
			// in OnOk.
			PlaybackLimitation = privileges.PlaybackPrivileges.PlaybackLimit.Value.ToString();

			ConfigureValidators();
		}

		public CompositePrivilegesDto CompositePrivileges { get; private set; }

		public ICommand CameraAdvancedModeCommand { get; private set; }

		public ICommand IOAdvancedModeCommand { get; private set; }

		public bool IsAdministrator
		{
			get { return SelectedRole == RoleTypeDto.Administrator; }
			// Setting this to false changes no role; it only raises notifications through
			// SetSelectedRole.
			set { SetSelectedRole(value, RoleTypeDto.Administrator); }
		}

		public bool IsOperator
		{
			get { return SelectedRole == RoleTypeDto.Operator; }
			set { SetSelectedRole(value, RoleTypeDto.Operator); }
		}

		public bool? IsPlaybackLimited
		{
			// Read and written directly on the record, so there is no local copy to keep in sync.
			get { return CompositePrivileges.PlaybackPrivileges.IsPlaybackLimited.Value; }
			set
			{
				CompositePrivileges.PlaybackPrivileges.IsPlaybackLimited.Value = value;
				OnPropertiesChanged(() => IsPlaybackLimited);
			}
		}

		public string PlaybackLimitation
		{
			get { return Property(() => PlaybackLimitation); }
			set { Property(() => PlaybackLimitation, value); }
		}

		public bool? IsExportPrevented
		{
			get { return CompositePrivileges.PlaybackPrivileges.IsExportPrevented.Value; }
			set
			{
				CompositePrivileges.PlaybackPrivileges.IsExportPrevented.Value = value;
				// Notifies every property, unlike IsPlaybackLimited, which raises only its own
				// change.
				NotifyAllPropertiesChanged();
			}
		}

		public bool IsPlaybackTabVisible
		{
			get { return Property(() => IsPlaybackTabVisible); }
			set
			{
				Property(() => IsPlaybackTabVisible, value);

				// IsSearchControlEnabled is the inverse of this value, so its change is raised
				// here as well.
				OnPropertiesChanged(() => IsSearchControlEnabled);
			}
		}

		public bool IsViewer
		{
			get { return SelectedRole == RoleTypeDto.Viewer; }
			set { SetSelectedRole(value, RoleTypeDto.Viewer); }
		}

		public bool IsTabsEnabled
		{
			// Administrators have full access everywhere, so the per-device tabs are disabled for
			// them.
			get { return SelectedRole != RoleTypeDto.Administrator; }
		}

		public bool IsSearchControlEnabled
		{
			get { return !IsPlaybackTabVisible; }
		}

		public string SelectedRoleDescription
		{
			get
			{
				switch (SelectedRole)
				{
					case RoleTypeDto.None:
						return Resources.UserPrivileges_RoleTypeNone;
					case RoleTypeDto.Administrator:
						return Resources.UserPrivileges_RoleTypeAdministrator;
					case RoleTypeDto.Operator:
						return Resources.UserPrivileges_RoleTypeOperator;
					case RoleTypeDto.Viewer:
						return Resources.UserPrivileges_RoleTypeViewer;
					default:
						Log.Error("Unknown role type for description: " + SelectedRole);
						return string.Empty;
				}
			}
		}

		public string SelectedRoleTitle
		{
			get
			{
				switch (SelectedRole)
				{
					case RoleTypeDto.None:
						return Resources.UserPrivileges_RoleTypeNoneTitle;
					case RoleTypeDto.Administrator:
						return Resources.UserPrivileges_RoleTypeAdministratorTitle;
					case RoleTypeDto.Operator:
						return Resources.UserPrivileges_RoleTypeOperatorTitle;
					case RoleTypeDto.Viewer:
						return Resources.UserPrivileges_RoleTypeViewerTitle;
					default:
						Log.Error("Unknown role type for title: " + SelectedRole);
						return string.Empty;
				}
			}
		}

		public IList<IOPrivilegeViewModel> IOPrivileges
		{
			get { return Property(() => IOPrivileges); }
			private set { Property(() => IOPrivileges, value); }
		}

		public IList<CameraPrivilegeViewModel> CameraPrivileges
		{
			get { return Property(() => CameraPrivileges); }
			private set { Property(() => CameraPrivileges, value); }
		}

		public ObservableCollection<object> SelectedCameraViewModels { get; private set; }

		public ObservableCollection<object> SelectedIOViewModels { get; private set; }

		public bool IsShowingCameraAdvancedMode
		{
			get { return Property(() => IsShowingCameraAdvancedMode); }
			set { Property(() => IsShowingCameraAdvancedMode, value); }
		}

		public bool IsShowingIOAdvancedMode
		{
			get { return Property(() => IsShowingIOAdvancedMode); }
			set { Property(() => IsShowingIOAdvancedMode, value); }
		}

		public string CameraModeText
		{
			get { return Property(() => CameraModeText); }
			set { Property(() => CameraModeText, value); }
		}

		public string IOModeText
		{
			get { return Property(() => IOModeText); }
			set { Property(() => IOModeText, value); }
		}

		public bool HasSelectedRoleError
		{
			get { return Property(() => HasSelectedRoleError); }
			set { Property(() => HasSelectedRoleError, value); }
		}

		RoleTypeDto SelectedRole
		{
			get
			{
				var selectedIndex = CompositePrivileges.SelectedRole.Value;
				// Maps the stored index back to a role. An index that matches no available role
				// reads as None.
				var selectedRoleDto = CompositePrivileges.AvailableRoles.FirstOrDefault(dto => dto.Index == selectedIndex);
				if (selectedRoleDto == null)
					return RoleTypeDto.None;

				return selectedRoleDto.RoleTypeDto;
			}
			set
			{
				// A role missing from AvailableRoles is ignored and the stored index stays
				// unchanged.
				var selectedRoleDto = CompositePrivileges.AvailableRoles.FirstOrDefault(dto => dto.RoleTypeDto == value);
				if (selectedRoleDto != null)
					CompositePrivileges.SelectedRole.Value = selectedRoleDto.Index;
			}
		}

		protected override bool OnOk()
		{
			Log.Info("ControlEvent - OnOk.");

			// A true result from GetValueOrDefault already implies non-null. Only an Operator with
			// limited playback commits the limit, and int.Parse depends on the validator having
			// accepted the text.
			if (IsOperator && (IsPlaybackLimited.GetValueOrDefault() && IsPlaybackLimited != null))
			{
				CompositePrivileges.PlaybackPrivileges.PlaybackLimit.Value = int.Parse(PlaybackLimitation, CultureInfo.CurrentCulture);
			}
			else
			{
				// Every other case clears both the flag and the limit, so, for example, a Viewer
				// saved with a limit loses it.
				CompositePrivileges.PlaybackPrivileges.IsPlaybackLimited.Value = false;
				CompositePrivileges.PlaybackPrivileges.PlaybackLimit.Value = null;
			}

			return base.OnOk();
		}

		protected override bool OnValidate()
		{
			if (SelectedRole == RoleTypeDto.None)
			{
				// This flag is reset to false only in SetAccessPrivileges.
				HasSelectedRoleError = true;
				return false;
			}

			return base.OnValidate();
		}

		void ChangeCameraMode(object parameter)
		{
			IsShowingCameraAdvancedMode = !IsShowingCameraAdvancedMode;

			// The text names the mode the user would switch to, not the one being shown.
			CameraModeText = IsShowingCameraAdvancedMode ? Resources.PrivilegeDialog_SimpleMode : Resources.PrivilegeDialog_AdvancedMode;
		}

		void ChangeIOMode(object parameter)
		{
			IsShowingIOAdvancedMode = !IsShowingIOAdvancedMode;

			IOModeText = IsShowingIOAdvancedMode ? Resources.PrivilegeDialog_SimpleMode : Resources.PrivilegeDialog_AdvancedMode;
		}

		void SetSelectedRole(bool isSelected, RoleTypeDto selectedRole)
		{
			// The old role is compared before the assignment below. For example, going from
			// Administrator to Viewer first revokes full access and then stores Viewer.
			if (isSelected && SelectedRole != selectedRole)
			{
				if (selectedRole == RoleTypeDto.Administrator)
				{
					SetAccessPrivileges(true);
				}
				else if (SelectedRole == RoleTypeDto.Administrator)
				{
					SetAccessPrivileges(false);
				}

				SelectedRole = selectedRole;
			}

			// Raised even when nothing changed, so that all role checkboxes are brought back in
			// line with the single stored role.
			NotifyAllPropertiesChanged();
		}

		void SetAccessPrivileges(bool hasAccess)
		{
			HasSelectedRoleError = false;

			foreach (CameraPrivilegeViewModel cameraPrivilegeViewModel in CameraPrivileges)
			{
				cameraPrivilegeViewModel.HasFullAccess = hasAccess;
			}

			foreach (IOPrivilegeViewModel IOPrivilegeViewModel in IOPrivileges)
			{
				IOPrivilegeViewModel.HasFullAccess = hasAccess;
			}
		}

		void ConfigureValidators()
		{
			// The validator applies under the same condition OnOk uses to parse the text.
			RegisterValidators(() => PlaybackLimitation, () => IsOperator && (IsPlaybackLimited.GetValueOrDefault() && IsPlaybackLimited != null),
				new PositiveIntegerValidationRule(Resources.ValidationRuleMessage_EnterPositiveInteger, Resources.ValidationRuleMessage_EnterIntegerSmallerThanMax));
		}
	}
}
