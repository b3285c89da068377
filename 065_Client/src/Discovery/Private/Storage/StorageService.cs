/*
 * Loads the recording drives of one server, or of the system when the SystemServer development
 * feature is on, into a shared Disks list. DisksChanged is raised when loading starts, when it
 * ends, and when a network disk is added. IsLoadingStorages reports whether a load is running.
 */
using System;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using WindowsClientApi.Video.Recording;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Discovery.Private.Storage
{
    [SingleInstance]
    internal class StorageService : IStorageService
    {
        private readonly IRecordingDiskFacade _recordingDiskFacade;
        private readonly IDevelopmentFeatures _developmentFeatures;

        public StorageService(IRecordingDiskFacade recordingDiskFacade, IDevelopmentFeatures developmentFeatures)
        {
            _recordingDiskFacade = recordingDiskFacade;
            _developmentFeatures = developmentFeatures;
            // A List is used so GetDisksAsync can AddRange through a cast. The getter always hands
            // out this same list object.
            Disks = new List<DriveInfoData>();
        }

        public event EventHandler<EventArgs> DisksChanged;

        public bool IsLoadingStorages { get; private set; }

        public IList<DriveInfoData> Disks { get; }

        public Task<IList<DriveInfoData>> GetDisksAsync(ServerId serverId, CancellationToken ct)
        {
            // The token goes only to TaskEx.Run, not to the facade calls.
            return TaskEx.Run(async () =>
            {
                IsLoadingStorages = true;
                DisksChanged?.Invoke(this, EventArgs.Empty);

                IEnumerable<DriveInfoData> driveInfoDatas;
                try
                {
                    if (_developmentFeatures.SystemServer)
                    {
                        IEnumerable<DriveInfoDataDto> drives = await _recordingDiskFacade.GetDrivesInSystemAsync();

                        // The boolean given to ToDriveInfoData is true only for drives from the
                        // system-wide query.
                        driveInfoDatas = drives?.Convert(dto => dto.ToDriveInfoData(true));
                    }
                    else
                    {
                        IEnumerable<DriveInfoDataDto> drives = await _recordingDiskFacade.GetDrivesAsync(serverId);

                        driveInfoDatas = drives?.Convert(dto => dto.ToDriveInfoData(false));
                    }
                }
                finally
                {
                    // The finally clears the loading flag even when the facade throws. The
                    // exception then reaches the returned task without the second DisksChanged.
                    IsLoadingStorages = false;
                }

                // A null or empty result leaves the previous list in place. A non-empty result
                // replaces all of it, including network disks added earlier.
                if (driveInfoDatas != null && driveInfoDatas.Any())
                {
                    Disks.Clear();
                    ((List<DriveInfoData>)Disks).AddRange(driveInfoDatas);
                }

                DisksChanged?.Invoke(this, EventArgs.Empty);

                // Returns the shared list itself, so later AddNetworkDisk calls show up in it.
                return Disks;
            }, ct);
        }

        public void AddNetworkDisk(DriveInfoData disk)
        {
            // Appends without any duplicate check; the next non-empty load removes it again.
            Disks.Add(disk);
            DisksChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
