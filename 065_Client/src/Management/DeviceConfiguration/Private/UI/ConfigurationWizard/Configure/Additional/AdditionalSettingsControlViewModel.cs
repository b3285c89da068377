/*
 * Drives the wizard page that offers copying a source configuration's stream profiles and
 * motion-detection windows as two checkboxes. Update stores the lists from the configuration,
 * builds count headers and name tooltips for them, sets the support flags and initial checkbox
 * state, and chooses an information message. AppendToWizardData then writes each list into the
 * wizard state only when its checkbox is ticked, and an empty list otherwise. Properties are
 * stored through the base class Get/Set, and any assignment to a checkbox sets HasChanges until
 * the end of the next Update clears it.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Additional
{
	#region Using directives

	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	using Telvonex.Core.Threading;

	using Client.Common.Telemetering;
	using Client.Common.UI.Wizard;
	using Client.Properties;

	using CA.Core.Properties;

	using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
	using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

	#endregion

    internal class AdditionalSettingsControlViewModel : WizardPageViewModelBase<WizardState>, IAdditionalSettingsControlViewModel
	{
		/// <summary>
		/// Key whose value in a VMD1 window's Parameters dictionary is used as that window's
		/// display name in the tooltip.
		/// </summary>
		private const string NameKey = "Name";
		/// <summary>
		/// Stored by Update and passed to the wizard state as is when the stream profiles box is
		/// ticked.
		/// </summary>
		private IList<StreamProfileDto> streamProfiles;
		/// <summary>
		/// Both motion-detection lists are handed on together under the single VMD checkbox.
		/// </summary>
		private IReadOnlyList<Vmd1WindowDto> vmd1Windows;
		private IReadOnlyList<AcapVmdDto> acapVmdConfigurations;

		#region Properties

		public override string Title => Resources.SelectConfiguration_Additional_Settings_Title;

        public override string TelemetryName => UserInteractionTelemetryResources.AdditionalSettingsControl;

		public bool IsSourceSupportingStreamProfiles
		{
			get
			{
				return Get<bool>();
			}
			private set
			{
				Set(value);
			}
		}

		public bool IsStreamProfilesChecked
		{
			get
			{
				return Get<bool>();
			}
			set
			{
				Set(value);
				// Marks the page as changed on every assignment, including those made by Update,
				// which clears HasChanges afterwards so that only user edits stay flagged.
				this.HasChanges = true;
			}
		}

		public bool IsSourceSupportingVmd
		{
			get
			{
				return Get<bool>();
			}
			private set
			{
				Set(value);
			}
		}

		/// <summary>
		/// Derived in Update from the two support flags; when false, the not-supported message is
		/// shown.
		/// </summary>
		public bool IsSourceSupportingVmdOrStreamProfiles
		{
			get
			{
				return Get<bool>();
			}
			 private set
			{
				Set(value);
			}
		}

		public bool IsVmdWindowsChecked
		{
			get
			{
				return Get<bool>();
			}
			set
			{
				Set(value);
				this.HasChanges = true;
			}
		}

        /// <summary>
        /// Example: a source without VMD support forces IsVmdWindowsChecked to false, so Next is
        /// enabled only if stream profiles are checked.
        /// </summary>
        public override bool CanNavigateToNext
        {
            get
            {
                return IsStreamProfilesChecked || IsVmdWindowsChecked;
            }
        }

		public bool HasChanges
		{
			get
			{
				return Get<bool>();
			}
			private set
			{
				Set(value);
			}
		}

        public string StreamProfilesToolTip
		{
			get
			{
				return Get<string>();
			}
            set
			{
				Set(value);
			}
		}

        public string VmdToolTip
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string StreamProfilesToolTipHeader
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string VmdToolTipHeader
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

		public string InformationMessage
		{
			get
			{
				return Get<string>();
			}
			set
			{
				Set(value);
			}
		}
		#endregion

		#region Public methods
		public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
		{
			return TaskBuilder.FromIsCompleted();
		}

		public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
		{
            wizardState.IsConfiguringStreamProfiles = IsStreamProfilesChecked;
			// An unticked category gets a new empty list instead of the stored one.
			wizardState.SelectedStreamProfiles = IsStreamProfilesChecked ? this.streamProfiles : new List<StreamProfileDto>();
            wizardState.IsConfiguringVmdWindows = IsVmdWindowsChecked;
			wizardState.SelectedVmd1Windows = IsVmdWindowsChecked ? this.vmd1Windows : new List<Vmd1WindowDto>();
			// The VMD checkbox controls both the VMD1 windows and the ACAP VMD configurations.
			wizardState.SelectedAcapVmdConfigurations = IsVmdWindowsChecked ? this.acapVmdConfigurations : new List<AcapVmdDto>();
		}

		public void Update(Configuration configuration, bool isChecked, bool isMergedSource, bool isSourceAndTargetSame)
		{
            this.streamProfiles = configuration.StreamProfiles;
			this.vmd1Windows = configuration.Vmd1Windows;
			this.acapVmdConfigurations = configuration.AcapConfigurations;
			// Tooltips are built from the stored lists, so this call must come after the three
			// assignments above.
			this.UpdateToolTip();
			IsSourceSupportingStreamProfiles = configuration.IsSourceSupportingStreamProfiles;
			IsSourceSupportingVmd = configuration.IsSourceSupportingVmd;
			IsSourceSupportingVmdOrStreamProfiles = IsSourceSupportingVmd || IsSourceSupportingStreamProfiles;
			// A box is pre-ticked only when the source supports that category and isChecked is
			// true; for example, isChecked true on a source without stream profile support leaves
			// that box unticked.
			IsStreamProfilesChecked = IsSourceSupportingStreamProfiles && isChecked;
			IsVmdWindowsChecked = IsSourceSupportingVmd && isChecked;
			this.UpdateInformationMessage(isMergedSource, isSourceAndTargetSame);
			// Cleared last because the checkbox setters above have each set HasChanges to true.
			this.HasChanges = false;
		}

		/// <summary>
		/// Merged source takes precedence over same source and target, which takes precedence over
		/// lack of support; when none applies, no branch assigns, so the message from before stays
		/// in place.
		/// </summary>
		private void UpdateInformationMessage(bool isMergedSource, bool isSourceAndTargetSame)
		{
			if (isMergedSource)
			{
				this.InformationMessage = Resources.ConfigurationWizard_AdditionSettings_MergedSource;
			}
			else if (isSourceAndTargetSame)
			{
				this.InformationMessage = Resources.ConfigurationWizard_AdditionSettings_SourceAndTargetSame;
			}
			else if (!this.IsSourceSupportingVmdOrStreamProfiles)
			{
				this.InformationMessage = Resources.ConfigurationWizard_AdditionSettings_NotSupported;
			}
		}

		private void UpdateToolTip()
		{
            // Only windows whose Parameters dictionary exists and contains the Name key add a
            // name, so the VMD count can be lower than the number of windows.
            var vmdNames = vmd1Windows.Where(v => v.Parameters != null && v.Parameters.ContainsKey(NameKey)).Select(v => v.Parameters[NameKey]).ToList();

			// Each ACAP configuration may add several names, and these are appended after the VMD1
			// names.
			foreach (var acapVmdConfiguration in this.acapVmdConfigurations)
			{
				var acapVmdNames = AcapVmdConfigConverter.GetAcapVmdNames(acapVmdConfiguration);
				vmdNames.AddRange(acapVmdNames);
			}

            if (this.streamProfiles.Any())
			{
				// The header carries the count; for example, three profiles give a header
				// formatted with 3 and a tooltip listing the three names, one per line.
				this.StreamProfilesToolTipHeader = Client.Properties.ResourcesExtension.FormatUI(Resources.AdditionalSettingsControlViewModel_ToolTipHeader_StreamProfiles, this.streamProfiles.Count);
                this.StreamProfilesToolTip = string.Join(System.Environment.NewLine, this.streamProfiles.Select(s => s.Name));
			}
			else
			{
                this.StreamProfilesToolTipHeader = Resources.AdditionalSettingsControlViewModel_ToolTipHeader_No_StreamProfiles;
                // With nothing to list, the header uses the no-profiles text and the tooltip body
                // is set to null.
                this.StreamProfilesToolTip = null;
			}

            if (vmdNames.Any())
            {
                // The count is of collected names from both VMD sources combined, not of windows
                // or configurations.
                this.VmdToolTipHeader = Client.Properties.ResourcesExtension.FormatUI(Resources.AdditionalSettingsControlViewModel_ToolTipHeader_Vmd, vmdNames.Count);
                this.VmdToolTip = string.Join(System.Environment.NewLine, vmdNames);
            }
            else
            {
                this.VmdToolTipHeader = Resources.AdditionalSettingsControlViewModel_ToolTipHeader_No_Vmd;
                this.VmdToolTip = null;
            }
        }

		#endregion
	}
}
