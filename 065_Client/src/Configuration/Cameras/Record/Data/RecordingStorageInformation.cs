/*
 * Holds the recording storage settings: version, disk configuration id, root directory path, keep
 * time and two failover flags. Each value is read and written through the Get and Set helpers of
 * the Notifier base class. Clone builds a new instance from the current values.
 */
using System;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.Record.Data
{
    public class RecordingStorageInformation : Notifier
    {
        public int? Version
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public int? DiskConfigurationId
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public string RootDirectoryPath
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public TimeSpan? KeepTime
        {
            get { return Get<TimeSpan?>(); }
            set { Set(value); }
        }

        public bool HasFailoverRecordingCapability
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsFailoverRecordingEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Assigns each of the six property values to a new instance. The string and the nullable
        /// values are shared as they stand, so the copy is shallow. The result is typed as object,
        /// so callers must cast it back to RecordingStorageInformation.
        /// </summary>
        public object Clone()
        {
            return new RecordingStorageInformation
            {
                DiskConfigurationId = DiskConfigurationId,
                RootDirectoryPath = RootDirectoryPath,
                HasFailoverRecordingCapability = HasFailoverRecordingCapability,
                IsFailoverRecordingEnabled = IsFailoverRecordingEnabled,
                KeepTime = KeepTime,
                Version = Version
            };
        }
    }
}
