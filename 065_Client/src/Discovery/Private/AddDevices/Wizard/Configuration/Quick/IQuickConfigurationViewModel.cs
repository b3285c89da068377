namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.Quick
{
    using System;
    using System.Collections.Generic;
    using WindowsClientApi.Video.CameraInstallation;

    /// <summary>
    /// What callers use of <see cref="QuickConfigurationViewModel"/>.
    /// </summary>
    internal interface IQuickConfigurationViewModel : Client.Common.UI.Wizard.IWizardPage<Client.Discovery.Private.AddDevices.Wizard.WizardState>
    {
        IDictionary<string, RecordingType> RecordingTypes { get; set; }

        int SelectedStorageIndex { get; set; }

        TimeSpan KeepForDays { get; set; }

        bool UnlimitedKeepForDays { get; set; }

        int SelectedRecordingTypeIndex { get; set; }

        bool IsLoadingStorages { get; set; }

        bool IsSitesignerTextShown { get; set; }

        bool IsVmdMultiConfigurationTextShown { get; set; }
    }
}
