/*
 * Models one recording storage for the storage management views: disk and RAID state, capacity
 * figures and paths, plus values derived from them for display. The setters for Capacity,
 * MaxUsePercent, RecordingsSize, DiskStatus, RaidStatus, RaidLevel and IsNetworkDisk (the last
 * reached through RootDirectory) all lead into UpdateAcsSizesStatusAndIcons. That method
 * recomputes RecordingsLimit from capacity and the use percentage, then the status text, the
 * status information text, the product icon key and CompositeStatus. All three status results
 * start from GetDiskOkSubStatus, which compares recordings size and free space against that limit.
 * Clone rebuilds a model through the full constructor, and GetFilterableObjects supplies values
 * for filtering.
 */
using Telvonex.ClientCommunication.Servers;
using CA.Core.IO;
using Telvonex.UI.Mvvm;
using CA.Core.FileSystem;
using Client.Application.Hyperlink;
using Client.Common;
using Client.Management.Common;
using Client.Themes.Svg;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement;
using System;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;


namespace Client.Configuration.Storage.Management.Data
{
    public class StorageModel : DatabaseModel, ICloneable, IFilterable
    {
        private const string RaidString = "RAID";

        /// <summary>
        /// Leaves every property at its default; only the icon key and CompositeStatus are
        /// computed, and they are computed from those defaults.
        /// </summary>
        public StorageModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            UpdateProductAndStatusIcons();
        }
        public StorageModel(int? id, int? version, ServerId serverId, UInt64 capacity, UInt64 free,
            DiskStatus diskStatus, RaidStatus? raidStatus, RaidLevel? raidLevel, UInt32 maxUsePercent,
            String recordingDirectory, ulong recordingsSize, String rootDirectory, String volumeLabel,
            string serverName, string storageName,
            ProductType productType, int? deviceId = null,
            bool isTelvonexRecorder= false,
            Client.Application.Hyperlink.WebSupport deviceWebPageData = null)
            : base(id, version, serverId)
        {
            // Each assignment that goes through a recomputing setter reruns the derived values
            // with whatever has been assigned so far, so intermediate results are overwritten. By
            // the last recompute (RecordingsSize, or IsNetworkDisk via RootDirectory) every input
            // those values read has already been assigned.
            IsTelvonexRecorder = isTelvonexRecorder;
            Capacity = capacity;
            Free = free;
            DiskStatus = diskStatus;
            RaidStatus = raidStatus;
            RaidLevel = raidLevel;
            MaxUsePercent = maxUsePercent;
            RecordingDirectory = recordingDirectory;
            RecordingsSize = recordingsSize;
            RootDirectory = rootDirectory;
            VolumeLabel = volumeLabel;
            ServerName = serverName;
            StorageName = storageName;
            ProductType = productType;
            DeviceId = deviceId;
            DeviceWebPageData = deviceWebPageData;
            // Model comes from the web page data and stays null when deviceWebPageData is null.
            Model = DeviceWebPageData?.ModelName;

            // Refreshes the icon key and CompositeStatus for the final values, because
            // ProductType's setter skips its own refresh when the given type equals the current
            // default.
            UpdateProductAndStatusIcons();
        }

        public UInt64 Capacity
        {
            get
            {
                return Get<UInt64>();
            }

            // Recomputes on every assignment, even when the value is unchanged.
            set
            {
                Set(value);
                UpdateAcsSizesStatusAndIcons();
            }
        }

        public UInt64 Free
        {
            get
            {
                return Get<UInt64>();
            }

            // Free is read by GetDiskOkSubStatus but does not trigger a recompute. After changing
            // Free alone, the limit-based status stays as last computed until another recomputing
            // setter runs.
            set
            {
                Set(value);
            }
        }

        public DiskStatus DiskStatus
        {
            get
            {
                return Get<DiskStatus>();
            }

            set
            {
                // Guarded by equality, so re-assigning the same status does not rerun the
                // recompute.
                if (value != DiskStatus)
                {
                    Set(value);
                    UpdateAcsSizesStatusAndIcons();
                }
            }
        }

        public RaidStatus? RaidStatus
        {
            get
            {
                return Get<RaidStatus?>();
            }

            set
            {
                if (value != RaidStatus)
                {
                    Set(value);
                    UpdateAcsSizesStatusAndIcons();
                }
            }
        }

        /// <summary>
        /// Localized RAID status text. It is null when there is no RAID status or the value is not
        /// one of the four listed, and SetStatusText relies on that null to keep its plain OK text.
        /// </summary>
        public string RaidStatusText
        {
            get
            {
                if (RaidStatus is null)
                {
                    return null;
                }

                switch (RaidStatus.Value)
                {
                    case WindowsClientApi.Services.StorageManagement.RaidStatus.Active:
                        return Properties.Resources.RaidStatus_Active;
                    case WindowsClientApi.Services.StorageManagement.RaidStatus.Degraded:
                        return Properties.Resources.RaidStatus_Degraded;
                    case WindowsClientApi.Services.StorageManagement.RaidStatus.Syncing:
                        return Properties.Resources.RaidStatus_Syncing;
                    case WindowsClientApi.Services.StorageManagement.RaidStatus.Failure:
                        return Properties.Resources.RaidStatus_Failure;

                    default:
                        Telvonex.Core.Logging.Log.Warn($"Unexpected RAID status {RaidStatus}.");
                        return null;
                }
            }
        }

        public RaidLevel? RaidLevel
        {
            get
            {
                return Get<RaidLevel?>();
            }

            set
            {
                if (value != RaidLevel)
                {
                    Set(value);
                    UpdateAcsSizesStatusAndIcons();
                }
            }
        }

        /// <summary>
        /// Unlike RaidStatusText, gives an empty string rather than null for a missing or unlisted
        /// level, and the labels are fixed strings rather than resources.
        /// </summary>
        public string RaidLevelText
        {
            get
            {
                if (RaidLevel is null)
                {
                    return string.Empty;
                }
                switch (RaidLevel.Value)
                {
                    case WindowsClientApi.Services.StorageManagement.StorageIdentification.RaidLevel.Raid0:
                        return "RAID 0";
                    case WindowsClientApi.Services.StorageManagement.StorageIdentification.RaidLevel.Raid1:
                        return "RAID 1";
                    case WindowsClientApi.Services.StorageManagement.StorageIdentification.RaidLevel.Raid5:
                        return "RAID 5";
                    case WindowsClientApi.Services.StorageManagement.StorageIdentification.RaidLevel.Raid6:
                        return "RAID 6";
                    case WindowsClientApi.Services.StorageManagement.StorageIdentification.RaidLevel.Raid10:
                        return "RAID 10";
                    default:
                        return string.Empty;
                }
            }

        }

        /// <summary>
        /// Written by the RootDirectory setter; it decides whether ProductType.Unknown gets the
        /// network share icon.
        /// </summary>
        public bool IsNetworkDisk
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                if (value != IsNetworkDisk)
                {
                    Set(value);
                    UpdateAcsSizesStatusAndIcons();
                }
            }
        }
        public bool IsRemoved
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Percentage of Capacity usable for recordings; for example, Capacity 2000 with 90 gives a
        /// RecordingsLimit of 1800.
        /// </summary>
        public UInt32 MaxUsePercent
        {
            get
            {
                return Get<UInt32>();
            }

            set
            {
                Set(value);
                UpdateAcsSizesStatusAndIcons();
            }
        }

        public string RecordingDirectory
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

        /// <summary>
        /// Derived as Capacity * MaxUsePercent / 100 by UpdateAcsSizesStatusAndIcons. It stays null
        /// until the first recompute, and assigning it directly does not refresh the status.
        /// </summary>
        public UInt64? RecordingsLimit
        {
            get
            {
                return Get<UInt64?>();
            }

            set
            {
                Set(value);
            }
        }

        public UInt64 RecordingsSize
        {
            get
            {
                return Get<UInt64>();
            }

            // Recomputes on every assignment; a growing size can move GetDiskOkSubStatus from OK
            // to DiskFull.
            set
            {
                Set(value);
                UpdateAcsSizesStatusAndIcons();
            }
        }

        public string RootDirectory
        {
            get
            {
                return Get<string>();
            }

            set
            {
                // IsNetworkDisk is updated before the path is stored, so its recompute runs while
                // RootDirectory still holds the previous path; none of the recomputed values read
                // RootDirectory.
                IsNetworkDisk = PathUtilities.IsUncPath(value);
                Set(value);
            }
        }

        public string StatusText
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

        public string VolumeLabel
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

        public string ServerName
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

        public string StorageName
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

        public bool? IsTelvonexRecorder
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// True only when the storage is flagged as a recorder and a RAID status is known; it never
        /// yields null despite the nullable type.
        /// </summary>
        public bool? IsTelvonexRecorderWithRaid
        {
            get
            {
                return IsTelvonexRecorder == true && RaidStatus != null;
            }
        }

        public WebSupport DeviceWebPageData
        {
            get
            {
                return Get<WebSupport>();
            }
            set
            {
                Set(value);
            }
        }

        public int? DeviceId
        {
            get
            {
                return Get<int?>();
            }
            set
            {
                Set(value);
            }
        }

        public bool FallbackRecordingEnabled
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }
        public string RecorderFirmwareVersion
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

        public ProductType ProductType
        {
            get
            {
                return Get<ProductType>();
            }
            set
            {
                if (value != ProductType)
                {
                    Set(value);
                    UpdateProductAndStatusIcons();
                }
            }
        }
        public string Model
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

        /// <summary>
        /// A plain auto-property written by UpdateProductAndStatusIcons; unlike the other
        /// properties it is not stored through Get and Set.
        /// </summary>
        public string ProductIconTemplateKey { get; set; }

        /// <summary>
        /// Summary state derived by GetStatus; a value assigned directly is overwritten at the next
        /// recompute.
        /// </summary>
        public CompositeStatus CompositeStatus
        {
            get
            {
                return Get<CompositeStatus>();
            }

            set
            {
                Set(value);
            }
        }

        public string StatusInformation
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

        /// <summary>
        /// FallbackRecordingEnabled and RecorderFirmwareVersion are not constructor parameters, so
        /// they are copied by the initializer. A null IsTelvonexRecorder becomes false. The limit,
        /// texts and status are recomputed by the constructor rather than copied.
        /// </summary>
        public object Clone()
        {
            return new StorageModel(Id, Version, ServerId, Capacity, Free, DiskStatus, RaidStatus, RaidLevel, MaxUsePercent, RecordingDirectory, RecordingsSize, RootDirectory, VolumeLabel, ServerName, StorageName, ProductType, DeviceId, IsTelvonexRecorder.GetValueOrDefault(), DeviceWebPageData)
            {
                FallbackRecordingEnabled = this.FallbackRecordingEnabled,
                RecorderFirmwareVersion = this.RecorderFirmwareVersion
            };
        }

        public object[] GetFilterableObjects()
        {
            // Five values in a fixed order: name, limit, recordings size, status text and server
            // name. The limit can be null.
            return new object[] { StorageName, RecordingsLimit, RecordingsSize, StatusText, ServerName };
        }

        public override string ToString()
        {
            // Never returns null; a missing name gives an empty string.
            return StorageName ?? string.Empty;
        }

        /// <summary>
        /// The limit must be computed first, because both text setters and GetStatus read it
        /// through GetDiskOkSubStatus. The multiplication comes before the division, so truncation
        /// happens only once: Capacity 1001 with MaxUsePercent 50 gives 50050 / 100 = 500.
        /// </summary>
        private void UpdateAcsSizesStatusAndIcons()
        {
            RecordingsLimit = Capacity * MaxUsePercent / 100;
            SetStatusText();
            SetStatusInformationText();
            UpdateProductAndStatusIcons();
        }

        /// <summary>
        /// Only DiskStatus.Ok consults the sub-status. Every other listed state maps straight to a
        /// fixed resource, and an unlisted state clears the text and logs a warning.
        /// </summary>
        private void SetStatusText()
        {
            switch (DiskStatus)
            {
                case DiskStatus.Ok:
                    DiskOkSubStatus diskOkSubStatus = GetDiskOkSubStatus();
                    switch (diskOkSubStatus)
                    {
                        case DiskOkSubStatus.DiskFull:
                            StatusText = Properties.Resources.RecordingStorageSettings_StorageFull;
                            break;
                        case DiskOkSubStatus.IntrudingData:
                            StatusText = Properties.Resources.RecordingStorageSettings_IntrudingData;
                            break;
                        case DiskOkSubStatus.OK:
                            StatusText = Properties.Resources.OK;
                            // For an OK disk with a known RAID status, the RAID text replaces
                            // plain OK, so Degraded shows the degraded RAID text. Full or
                            // intruding disks keep their own text whatever the RAID state.
                            if (!String.IsNullOrEmpty(RaidStatusText))
                            {
                                StatusText = RaidStatusText;
                            }
                            break;
                        default:
                            Telvonex.Core.Logging.Log.Warn($"Unexpected OK sub status {diskOkSubStatus}.");
                            StatusText = Properties.Resources.OK;
                            break;
                    }
                    break;
                case DiskStatus.Unavailable:
                    StatusText = Properties.Resources.RecordingStorageSettings_StorageUnavailable;
                    break;
                case DiskStatus.AccessDenied:
                    StatusText = Properties.Resources.RecordingStorageSettings_AccessDenied;
                    break;
                case DiskStatus.Insufficient:
                    StatusText = Properties.Resources.RecordingStorageSettings_Insufficient;
                    break;
                case DiskStatus.InsufficientSpace:
                    StatusText = Properties.Resources.RecordingStorageSettings_InsufficientSpace;
                    break;

                case DiskStatus.Maintenance:
                    StatusText = Properties.Resources.RecordingStorageSettings_InMaintenance;
                    break;
                default:
                    StatusText = string.Empty;
                    Telvonex.Core.Logging.Log.Warn($"Unexpected disk status: {DiskStatus}");
                    break;
            }
        }

        /// <summary>
        /// Follows the same branches as SetStatusText with different resources, but the OK case
        /// never substitutes the RAID status text.
        /// </summary>
        private void SetStatusInformationText()
        {
            switch (DiskStatus)
            {
                case DiskStatus.Ok:
                    DiskOkSubStatus diskOkSubStatus = GetDiskOkSubStatus();
                    switch (diskOkSubStatus)
                    {
                        case DiskOkSubStatus.DiskFull:
                            StatusInformation = Properties.Resources.StorageManagementView_Status_StorageFull;
                            break;
                        case DiskOkSubStatus.IntrudingData:
                            StatusInformation = Properties.Resources.StorageManagementView_Status_IntrudingData;
                            break;
                        case DiskOkSubStatus.OK:
                            StatusInformation = Properties.Resources.OK;
                            break;
                        default:
                            Telvonex.Core.Logging.Log.Warn($"Unexpected OK sub status {diskOkSubStatus}.");
                            StatusInformation = Properties.Resources.OK;
                            break;
                    }
                    break;
                case DiskStatus.Unavailable:
                    StatusInformation = Properties.Resources.StorageManagementView_Status_Unavailable;
                    break;
                case DiskStatus.AccessDenied:
                    StatusInformation = Properties.Resources.StorageManagementView_Status_NoPermissions;
                    break;
                case DiskStatus.Insufficient:
                    StatusInformation = Properties.Resources.StorageManagementView_Status_InsufficientCapacity;
                    break;
                case DiskStatus.InsufficientSpace:
                    StatusInformation = Properties.Resources.StorageManagementView_Status_InsufficientFreeSpace;
                    break;

                case DiskStatus.Maintenance:
                    StatusInformation = Properties.Resources.StorageManagementView_Status_Maintenance;
                    break;
                default:
                    StatusInformation = string.Empty;
                    Telvonex.Core.Logging.Log.Warn($"Unexpected disk status: {DiskStatus}");
                    break;
            }
        }

        /// <summary>
        /// Refinement of DiskStatus.Ok computed from the sizes alone.
        /// </summary>
        enum DiskOkSubStatus
        {
            OK,
            DiskFull,
            IntrudingData
        }

        /// <summary>
        /// With RecordingsLimit 900: size 900 gives DiskFull; size 500 with 300 free gives 800 &lt;
        /// 900, so IntrudingData; size 500 with 500 free gives OK. While the limit is still null,
        /// both lifted comparisons are false and the result is OK.
        /// </summary>
        private DiskOkSubStatus GetDiskOkSubStatus()
        {
            if (RecordingsSize >= RecordingsLimit)
            {
                return DiskOkSubStatus.DiskFull;
            }
            if (RecordingsSize + Free < RecordingsLimit)
            {
                return DiskOkSubStatus.IntrudingData;
            }
            return DiskOkSubStatus.OK;
        }

        /// <summary>
        /// Called from both constructors, from every recompute and by ProductType's setter, which
        /// does not rerun the limit or the texts.
        /// </summary>
        private void UpdateProductAndStatusIcons()
        {
            ProductIconTemplateKey = GetIconKeyForProductType(ProductType);
            CompositeStatus = GetStatus(DiskStatus, RaidStatus);
        }

        /// <summary>
        /// Only ProductType.Unknown looks at IsNetworkDisk; any type other than Recorder falls back
        /// to the hard disk icon.
        /// </summary>
        private string GetIconKeyForProductType(ProductType productType)
        {
            switch (productType)
            {
                case ProductType.Unknown:
                    if (IsNetworkDisk)
                    {
                        return DeviceIconKeys.NetworkShareIconTemplate;
                    }
                    else
                    {
                        return DeviceIconKeys.HardDiskIconTemplate;
                    }
                case ProductType.Recorder:
                    return DeviceIconKeys.Recorder;
                default:
                    return DeviceIconKeys.HardDiskIconTemplate;
            }
        }

        /// <summary>
        /// A full or intruding disk outranks RAID state and yields Maintenance. For an OK disk,
        /// RAID Active gives Ok, Syncing gives Syncing, Degraded gives Maintenance and Failure
        /// gives Failure. No RAID status or an unlisted one falls through to Ok.
        /// </summary>
        private CompositeStatus GetStatus(DiskStatus diskStatus, RaidStatus? raidStatus)
        {
            switch (diskStatus)
            {
                case DiskStatus.Ok:
                    DiskOkSubStatus diskOkSubStatus = GetDiskOkSubStatus();
                    switch (diskOkSubStatus)
                    {
                        case DiskOkSubStatus.DiskFull:
                        case DiskOkSubStatus.IntrudingData:
                            return CompositeStatus.Maintenance;
                        case DiskOkSubStatus.OK:
                            if (raidStatus != null)
                            {
                                switch (raidStatus.Value)
                                {
                                    case WindowsClientApi.Services.StorageManagement.RaidStatus.Active:
                                        return CompositeStatus.Ok;
                                    case WindowsClientApi.Services.StorageManagement.RaidStatus.Syncing:
                                        return CompositeStatus.Syncing;
                                    case WindowsClientApi.Services.StorageManagement.RaidStatus.Degraded:
                                        return CompositeStatus.Maintenance;
                                    case WindowsClientApi.Services.StorageManagement.RaidStatus.Failure:
                                        return CompositeStatus.Failure;
                                }
                            }
                            break;
                        default:
                            Telvonex.Core.Logging.Log.Warn($"Unexpected OK sub status {diskOkSubStatus}.");
                            break;
                    }
                    return CompositeStatus.Ok;
                case DiskStatus.Unavailable:
                    return CompositeStatus.Disconnected;

                // Access, capacity and free space problems all collapse into Failure.
                case DiskStatus.AccessDenied:
                case DiskStatus.Insufficient:
                case DiskStatus.InsufficientSpace:
                    return CompositeStatus.Failure;

                case DiskStatus.Maintenance:
                    return CompositeStatus.Maintenance;

                // Unlisted disk states report Ok here, while the two text setters clear their text
                // for them.
                default:
                    return CompositeStatus.Ok;
            }
        }
    }
}
