/*
 * Describes a camera found by discovery as the setup wizard configures it. Identity values
 * (camera, MAC address, display address, manufacturer, model) are read-only, while name,
 * recording, storage, retention, password, import and description settings can be set.
 * IsDefaultValuesSet is also settable.
 */
namespace Client.Configuration.Cameras.SetupWizard {
    using System;
    using System.Collections.Generic;
    using Client.Common.Cameras;
    using CameraInstallation = WindowsClientApi.Video.CameraInstallation;
    using CameraInstallationRecordingType = WindowsClientApi.Video.CameraInstallation.RecordingType;
    using Import = Client.Configuration.Cameras.SetupWizard.Private.Configure.Import;

    public interface IConfigureDiscoveredCamera {
        bool IsDefaultValuesSet { get; set; }
        Private.DiscoveredCamera Camera { get; }
        string MacAddress { get; }
        Client.Configuration.Devices.AddEditDevices.Wizard.DisplayAddress DisplayAddress { get; }
        string Manufacturer { get; }
        string Model { get; }

        CameraDisplayName DisplayName { get; set; }

        CameraInstallationRecordingType SelectedRecordingType { get; set; }
        object RecordingDisk { get; set; }
        /// <summary>
        /// Maps each recording type to a string, keyed by the same enum type that
        /// SelectedRecordingType uses.
        /// </summary>
        IDictionary<CameraInstallationRecordingType, string> RecordingTypes { get; set; }

        /// <summary>
        /// Retention is held both as a nullable TimeSpan and as a separate string, and nothing in
        /// this interface ties the two together.
        /// </summary>
        TimeSpan? RetentionTime { get; set; }
        string RetentionTimeString { get; set; }

        string Password { get; set; }
        bool FilterRecordingMethod { get; set; }
        bool FilterStorage { get; set; }
        bool FilterRetentionTime { get; set; }

        IEnumerable<Import.SiteDesignerCamera> SiteDesignerCameras { get; set; }
        Import.SiteDesignerCamera SelectedSiteDesignerCamera { get; set; }

        CameraInstallation.RecordingProfileParametersDto RecordingProfileParameters { get; set; }

        string Description { get; set; }
    }
}
