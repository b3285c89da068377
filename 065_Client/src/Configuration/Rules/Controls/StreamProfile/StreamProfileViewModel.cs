/*
 * Builds the stream profiles offered for a recording rule over one or more cameras, and preselects
 * the profile that all their record actions share. SetConfiguration is the entry point. It first
 * decides whether selection is enabled, then fills Profiles through PopulateProfiles. Next it
 * takes each camera's first record action and hands the list to GetCommonProfile. Every property
 * is stored through the base class Get/Set pair.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;

namespace Client.Configuration.Rules.Controls.StreamProfile;

[SuppressMessage("SonarQube", "S3459: Remove unused auto-implemented properties", Justification = "False positive, these properties are used.")]
public class StreamProfileViewModel : ViewModelBase
{
    public IConcurrentObservableCollection<string> Profiles
    {
        get => Get<IConcurrentObservableCollection<string>>();
        private set => Set(value);
    }

    public string SelectedProfile
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool IsProfileSelectionEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowReuseIcon
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string? ContinuousProfile
    {
        get => Get<string?>();
        set => Set(value);
    }

    public StreamProfileViewModel()
        => Profiles = new ConcurrentObservableCollection<string>();

    public void SetConfiguration([NotNull] IReadOnlyList<CameraRecordModel> cameraRecordModels, RecordingMethodType recordingMethodType)
    {
        // Selection is enabled when at least one camera's device is neither thermal nor combined
        // video. An empty list makes Any false, so selection is disabled.
        IsProfileSelectionEnabled = cameraRecordModels.Any(model =>
                model.Camera.Device.ProductType != WindowsClientApi.DeviceHandling.Devices.ProductType.ThermalDevice &&
                model.Camera.Device.ProductType != WindowsClientApi.DeviceHandling.Devices.ProductType.CombinedVideoCameraDevice
            );
        if (!IsProfileSelectionEnabled)
        {
            // Returning here leaves Profiles and SelectedProfile as an earlier call set them.
            return;
        }

        PopulateProfiles(cameraRecordModels.Select(c => c.MediaProfileContainer).ToList());
        // For each camera, this gets the rule model for the given recording method and keeps its
        // first RecordActionModel. The entry is null when the rule, its actions or such an action
        // is missing.
        List<RecordActionModel> recordActionModels = RecordingMethodHelper.GetRuleModels(
                                                                 cameraRecordModels.Select(c => c.RecordingInformation), recordingMethodType)
                                                             .Select(r => r?.Actions?.FirstOrDefault(action => action is RecordActionModel) as RecordActionModel)
                                                             .ToList();

        SelectedProfile = GetCommonProfile(recordActionModels, Profiles);
    }

    private void PopulateProfiles(List<Cameras.MediaProfiles.MediaProfileContainer> mediaProfileContainers)
    {
        var profilesToPopulate = new List<string>();
        // With one camera, each existing profile's ToString text is listed in High, Medium, Low
        // order, and missing levels are skipped.
        if (mediaProfileContainers.Count == 1)
        {
            Cameras.MediaProfiles.MediaProfileContainer? mediaProfileContainer = mediaProfileContainers.FirstOrDefault();

            if (mediaProfileContainer is not null)
            {
                if (mediaProfileContainer.High is not null)
                {
                    profilesToPopulate.Add(mediaProfileContainer.High.ToString());
                }

                if (mediaProfileContainer.Medium is not null)
                {
                    profilesToPopulate.Add(mediaProfileContainer.Medium.ToString());
                }

                if (mediaProfileContainer.Low is not null)
                {
                    profilesToPopulate.Add(mediaProfileContainer.Low.ToString());
                }
            }
        }
        else
        {
            // With several cameras, the generic level name is listed for each level that at least
            // one camera offers. An empty container list also lands in this branch and yields only
            // the empty entry.
            if (mediaProfileContainers.Any(m => m?.High is not null))
            {
                profilesToPopulate.Add(Properties.Resources.MediaProfile_High);
            }

            if (mediaProfileContainers.Any(m => m?.Medium is not null))
            {
                profilesToPopulate.Add(Properties.Resources.MediaProfile_Medium);
            }

            if (mediaProfileContainers.Any(m => m?.Low is not null))
            {
                profilesToPopulate.Add(Properties.Resources.MediaProfile_Low);
            }

            // This entry equals the string.Empty that GetCommonProfile returns when the cameras'
            // levels differ.
            profilesToPopulate.Add(string.Empty);
        }

        // Clear followed by AddRange replaces the whole list on each call.
        Profiles.Clear();
        Profiles.AddRange(profilesToPopulate);
    }

    private static string? GetCommonProfile(IEnumerable<RecordActionModel?> recordActionModels, IConcurrentObservableCollection<string> profiles)
    {
        // The sequence is turned into an array once, so the three All checks do not enumerate it
        // again. An array that is passed in is reused as it is.
        var recordActionsList = recordActionModels as RecordActionModel[] ?? recordActionModels.ToArray();
        // A null action fails every level check. For example, High and High picks the High
        // profile, while High and Low fails all three checks and gives string.Empty. An empty list
        // passes this first check.
        if (recordActionsList.All(a => a?.QualityLevel == WindowsClientApi.Streaming.MediaStreaming.QualityLevel.High))
        {
            // Matching is an ordinal substring test against the level name, so FirstOrDefault
            // gives null when no profile text contains it.
            return profiles.FirstOrDefault(p => p.Contains(Properties.Resources.MediaProfile_High, StringComparison.Ordinal));
        }

        if (recordActionsList.All(a => a?.QualityLevel == WindowsClientApi.Streaming.MediaStreaming.QualityLevel.Medium))
        {
            return profiles.FirstOrDefault(p => p.Contains(Properties.Resources.MediaProfile_Medium, StringComparison.Ordinal));
        }

        if (recordActionsList.All(a => a?.QualityLevel == WindowsClientApi.Streaming.MediaStreaming.QualityLevel.Low))
        {
            return profiles.FirstOrDefault(p => p.Contains(Properties.Resources.MediaProfile_Low, StringComparison.Ordinal));
        }

        return string.Empty;
    }
}
