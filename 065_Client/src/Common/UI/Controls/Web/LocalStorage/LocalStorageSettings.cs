/*
 * Mutable bag of boolean feature flags, all false until set; WebViewBehavior builds a BrowserSetup
 * from a fresh instance when the panel's data context offers no browser view model.
 */
namespace Client.Common.UI.Controls.Web.LocalStorage
{
    public class LocalStorageSettings
    {
        public bool IsSetThemeEnabled { get; set; }

        public bool IsSetLanguageEnabled { get; set; }

        public bool IsSetMachineNameEnabled { get; set; }

        public bool IsSetTelemetryEnabled { get; set; }

        public bool IsSetDateTimeFormatEnabled { get; set; }

        public bool IsConnectedToNonVapixDevice { get; set; }

        public bool IsSetMeasurementSystemEnabled { get; set; }

        public bool IsAoaWizardHidden { get; set; }
    }
}
