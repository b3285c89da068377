/*
 * Drives the additional-settings page of the replace wizard, where the user picks which kinds of
 * restore point items to carry over: action rules, stream profiles, motion detection settings and
 * privacy masks. On forward navigation it reads the shared WizardState to decide which kinds the
 * new device supports, and presets each checkbox to match. When the page hands data back, each
 * checkbox adds or removes items of its types in WizardState.SelectedRestorePointItems and in
 * ActivatedPlugins. Privacy masks get a three-way check that also compares the mask kinds in the
 * restore point with those the device supports.
 */
namespace Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration.Additional
{
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Client.Common.UI.Wizard;
    using Properties;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    public class AdditionalSettingsControlViewModel : WizardPageViewModelBase<WizardState>, IAdditionalSettingsControlViewModel
    {
        /// <summary>
        /// Result of DeterminePrivacyMaskSupport. Incompatible means the restore point holds a mask
        /// kind the device lacks.
        /// </summary>
        private enum PrivacyMaskSupport
        {
            Supported,
            Unsupported,
            Incompatible,
        }

        public override string Title => Resources.SelectConfiguration_Additional_Settings_Title;

        /// <summary>
        /// Set only in ApplyWizardDataToPageAsync. It drives both the checkbox text and the
        /// checkbox's initial value.
        /// </summary>
        public bool IsSupportingActionRules { get; private set; }

        public bool ReplaceAllActionRules
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// When action rules are unsupported, CheckBoxText appends the not-supported note to the
        /// main text.
        /// </summary>
        public string ActionRuleCheckBoxText => CheckBoxText(Resources.SelectConfiguration_AdditionalSettings_ActionRuleCheckBoxText, IsSupportingActionRules);

        public bool IsSupportingStreamProfiles { get; private set; }

        public bool ReplaceAllStreamProfiles
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string StreamProfileCheckBoxText => CheckBoxText(Resources.SelectConfiguration_AdditionalSettings_StreamProfilesCheckBoxText, IsSupportingStreamProfiles);

        public bool IsSupportingMotionDetectionSettings { get; private set; }

        /// <summary>
        /// One checkbox covers all three motion detection item types.
        /// </summary>
        public bool ReplaceAllMotionDetectionWindows
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string MotionDetectionWindowsCheckBoxText => CheckBoxText(Resources.SelectConfiguration_AdditionalSettings_VmdWindowsCheckBoxText, IsSupportingMotionDetectionSettings);

        public bool IsSupportingPrivacyMasks { get; private set; }

        public bool ReplaceAllPrivacyMasks
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Unlike the other texts, this one has three outcomes, and it reads MaskSupport rather
        /// than IsSupportingPrivacyMasks.
        /// </summary>
        public string PrivacyMasksCheckBoxText
        {
            get
            {
                var text = Resources.SelectConfiguration_AdditionalSettings_PrivacyMasksCheckBoxText;
                switch (MaskSupport)
                {
                    case PrivacyMaskSupport.Unsupported:
                        return text + " " + Resources.SelectConfiguration_AdditionalSettings_NotSupported;

                    case PrivacyMaskSupport.Incompatible:
                        return text + " " + Resources.SelectConfiguration_AdditionalSettings_Incompatible;

                    default:
                        return text;
                }
            }
        }

        private PrivacyMaskSupport MaskSupport { get; set; }

        /// <summary>
        /// Recomputes support and resets every checkbox only when moving forward, so returning from
        /// a later page keeps the user's choices.
        /// </summary>
        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            if (direction == WizardDirection.Forward)
            {
                IsSupportingActionRules = wizardState.SupportedTypes.Contains(RestorePointItemTypeDto.ActionRule);
                ReplaceAllActionRules = IsSupportingActionRules;

                IsSupportingStreamProfiles = wizardState.SupportedTypes.Contains(RestorePointItemTypeDto.StreamProfile);
                ReplaceAllStreamProfiles = IsSupportingStreamProfiles;

                // Any one of the three motion detection types counts as support.
                IsSupportingMotionDetectionSettings = wizardState.SupportedTypes.Any(type =>
                    type == RestorePointItemTypeDto.MotionDetectionWindows ||
                    type == RestorePointItemTypeDto.MotionDetectionVideoChannelApplication ||
                    type == RestorePointItemTypeDto.MotionDetectionVideoSource);
                ReplaceAllMotionDetectionWindows = IsSupportingMotionDetectionSettings;

                MaskSupport = DeterminePrivacyMaskSupport(wizardState);
                // Incompatible and Unsupported both leave masks unsupported and unchecked. Only
                // the checkbox text tells the two apart.
                IsSupportingPrivacyMasks = MaskSupport == PrivacyMaskSupport.Supported;
                ReplaceAllPrivacyMasks = IsSupportingPrivacyMasks;
            }

            return TaskBuilder.FromIsCompleted();
        }

        /// <summary>
        /// Runs in either direction and handles seven item types. The three motion detection types
        /// follow one checkbox, and both mask types follow another.
        /// </summary>
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            UpdateRestorePointItemsOfType(RestorePointItemTypeDto.ActionRule, wizardState, ReplaceAllActionRules);
            UpdateRestorePointItemsOfType(RestorePointItemTypeDto.StreamProfile, wizardState, ReplaceAllStreamProfiles);
            UpdateRestorePointItemsOfType(RestorePointItemTypeDto.MotionDetectionWindows, wizardState, ReplaceAllMotionDetectionWindows);
            UpdateRestorePointItemsOfType(RestorePointItemTypeDto.MotionDetectionVideoChannelApplication, wizardState, ReplaceAllMotionDetectionWindows);
            UpdateRestorePointItemsOfType(RestorePointItemTypeDto.MotionDetectionVideoSource, wizardState, ReplaceAllMotionDetectionWindows);
            UpdateRestorePointItemsOfType(RestorePointItemTypeDto.FixedPrivacyMask, wizardState, ReplaceAllPrivacyMasks);
            UpdateRestorePointItemsOfType(RestorePointItemTypeDto.PtzPrivacyMask, wizardState, ReplaceAllPrivacyMasks);
        }

        /// <summary>
        /// Items of a type are added only when its checkbox is on and the device supports that
        /// type; otherwise they are removed. Example: with masks checked and only FixedPrivacyMask
        /// supported, fixed mask items are added and PTZ mask items removed.
        /// </summary>
        private static void UpdateRestorePointItemsOfType(RestorePointItemTypeDto type, WizardState state, bool add)
        {
            if (add && state.SupportedTypes.Contains(type))
            {
                AddRestorePointItemOfType(type, state);
            }
            else
            {
                RemoveRestorePointItemOfType(type, state);
            }
        }

        private static void AddRestorePointItemOfType(RestorePointItemTypeDto type, WizardState state)
        {
            // Candidates come from AvailableRestorePointItems, filtered to this one type, and are
            // appended to the current selection.
            var items = state.AvailableRestorePointItems.Where(item => item.ItemType == type);
            // SelectedRestorePointItems is replaced with a new list rather than changed in place.
            state.SelectedRestorePointItems = state.SelectedRestorePointItems.Concat(items).ToList();
            state.ActivatedPlugins.Add(type);
        }

        private static void RemoveRestorePointItemOfType(RestorePointItemTypeDto type, WizardState state)
        {
            // Keeps every selected item of other types, drops this type, then removes the type
            // from ActivatedPlugins.
            state.SelectedRestorePointItems = state.SelectedRestorePointItems.Where(item => item.ItemType != type).ToList();
            state.ActivatedPlugins.Remove(type);
        }

        /// <summary>
        /// Example: when supported, the main text is returned unchanged. Otherwise a space and the
        /// not-supported text are appended.
        /// </summary>
        private static string CheckBoxText(string mainText, bool supported)
        {
            return mainText + (supported ? string.Empty : " " + Resources.SelectConfiguration_AdditionalSettings_NotSupported);
        }

        /// <summary>
        /// Checks device support first, then compares it with the mask kinds present in the restore
        /// point.
        /// </summary>
        private static PrivacyMaskSupport DeterminePrivacyMaskSupport(WizardState wizardState)
        {
            var deviceSupportsFixedMasks = wizardState.SupportedTypes.Any(type => type == RestorePointItemTypeDto.FixedPrivacyMask);
            var deviceSupportsPtzMasks = wizardState.SupportedTypes.Any(type => type == RestorePointItemTypeDto.PtzPrivacyMask);

            Log.Debug("New device supports fixed privacy masks = {0}, PTZ privacy masks = {1}",
                deviceSupportsFixedMasks,
                deviceSupportsPtzMasks);

            // A device with neither mask kind is Unsupported, whatever the restore point holds.
            if (!deviceSupportsFixedMasks && !deviceSupportsPtzMasks)
            {
                return PrivacyMaskSupport.Unsupported;
            }

            // Example: a device that supports only fixed masks gives Incompatible when the restore
            // point has PTZ masks. It gives Supported when the restore point has only fixed masks
            // or no masks.
            var restorePointHasFixedMasks = wizardState.AvailableRestorePointItems.Any(item => item.ItemType == RestorePointItemTypeDto.FixedPrivacyMask);
            var restorePointHasPtzMasks = wizardState.AvailableRestorePointItems.Any(item => item.ItemType == RestorePointItemTypeDto.PtzPrivacyMask);

            Log.Debug("Device to replace has fixed privacy masks = {0}, PTZ privacy masks = {1}",
                restorePointHasFixedMasks,
                restorePointHasPtzMasks);

            // && binds tighter than ||, so this is (fixed in restore point and device lacks fixed) or
            // (PTZ in restore point and device lacks PTZ). A device supporting both kinds is never
            // Incompatible.
            return restorePointHasFixedMasks && !deviceSupportsFixedMasks || restorePointHasPtzMasks && !deviceSupportsPtzMasks ? PrivacyMaskSupport.Incompatible : PrivacyMaskSupport.Supported;
        }
    }
}
