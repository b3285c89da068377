/*
 * Holds a server's incident report settings as bindable properties, each stored and read through
 * the Notifier base's Get and Set. UpdateHelper fills these properties from a server DTO and a
 * category list, and SettingsModel owns one instance per server.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using AcsCore.Export;

namespace Client.Common.Cache.Settings
{
    public class IncidentReportSettingsModel : Notifier
    {
        public IncidentReportSettingsModel()
        {
            // Categories starts as an empty list, so readers see no categories rather than null
            // before the first update from the server.
            Categories = new List<string>();
        }

        public bool IsServerPathSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string ServerDirectoryPath
        {
            get => Get<string>();
            set => Set(value);
        }

        public string NetworkDirectoryPath
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsNetworkCredentialsUsed
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string NetworkUsername
        {
            get => Get<string>();
            set => Set(value);
        }

        public string NetworkPassword
        {
            get => Get<string>();
            set => Set(value);
        }

        public IReadOnlyList<string> Categories
        {
            get => Get<IReadOnlyList<string>>();
            set => Set(value);
        }

        public string DescriptionTemplate
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Holds the client-side enum that Recordings.Export.Converter produces from the DTO's
        /// format value, not the DTO's own type.
        /// </summary>
        public MediaContainerFormat MediaContainerFormat
        {
            get => Get<MediaContainerFormat>();
            set => Set(value);
        }

        public bool IsDigitalSignatureUsed
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string DigitalSignaturePassword
        {
            get => Get<string>();
            set => Set(value);
        }
    }
}
