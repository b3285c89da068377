/*
 * Loads the recording drives available for a server into a shared Disks list. DisksChanged is
 * raised when loading starts, when it ends and when a network disk is added. InitializeDisksAsync
 * fetches on a pool thread and sets IsLoadingStorages around the fetch, so listeners can show a
 * loading state between the two events.
 */
using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Storage
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.ServiceModel;
  using System.Threading;
  using System.Threading.Tasks;

  using Telvonex.ClientCommunication.Servers;
  using Telvonex.Core.DependencyInjection;
  using Telvonex.Core.Logging;

  using CA.Core.FeatureToggling;

  using WindowsClientApi.Common.ServerManagement;
  using WindowsClientApi.Video.Recording;

  using IRecordingStorageSettingsFacade = WindowsClientApi.Video.Recording.IRecordingStorageSettingsFacade;

  [SingleInstance]
  internal class StorageService : IStorageService
  {
    private readonly IRecordingStorageSettingsFacade recordingStorageSettingsFacade;
    private readonly IDevelopmentFeatures developmentFeatures;

    public event EventHandler<System.EventArgs> DisksChanged;

    public bool IsLoadingStorages { get; private set; }

    public IList<DriveInfoData> Disks { get; }

    public StorageService(IRecordingStorageSettingsFacade recordingStorageSettingsFacade, IDevelopmentFeatures developmentFeatures)
    {
      this.recordingStorageSettingsFacade = recordingStorageSettingsFacade;
      this.developmentFeatures = developmentFeatures;

      this.Disks = new List<DriveInfoData>();
    }

    /// <summary>
    /// The token reaches only Task.Run, so it can stop the work before it starts, but the facade
    /// calls don't observe it. DisksChanged is raised on the pool thread.
    /// </summary>
    public Task InitializeDisksAsync(ServerId serverId, CancellationToken ct)
    {
      return Task.Run(
        async () =>
          {
            this.IsLoadingStorages = true;
            this.DisksChanged?.Invoke(this, System.EventArgs.Empty);

            IEnumerable<DriveInfoData> drives;

            try
            {
              IEnumerable<DriveInfoDataDto> dtos;
              // With the SystemServer development feature on, drives come from the system-wide
              // call and are converted with true; otherwise they come from the given server and
              // are converted with false.
              if (this.developmentFeatures.SystemServer)
              {
                dtos = await this.recordingStorageSettingsFacade.GetDrivesInSystemAsync();
                drives = dtos?.Convert(dto => Converter.Convert(dto, true));
              }
              else
              {
                dtos = await this.recordingStorageSettingsFacade.GetDrivesAsync((ServerIdDto)serverId);
                drives = dtos?.Convert(dto => Converter.Convert(dto, false));
              }
            }
            catch (CommunicationException ex)
            {
              // A communication failure is logged and treated as no drives. Other exceptions fault
              // the returned task after finally clears IsLoadingStorages, and the second
              // DisksChanged is then not raised.
              drives = Enumerable.Empty<DriveInfoData>();
              Log.Warn("Failed to get drives. {0}", ex);
            }
            finally
            {
              this.IsLoadingStorages = false;
            }

            // Null or empty results keep the previous list, so a failed refresh leaves the earlier
            // disks in place. The cast holds because the constructor creates a List.
            if (drives != null
                && drives.Any())
            {
              this.Disks.Clear();
              ((List<DriveInfoData>)this.Disks).AddRange(drives);
            }

            this.DisksChanged?.Invoke(this, System.EventArgs.Empty);
          }, ct);
    }

    public void AddNetworkDisk(DriveInfoData disk)
    {
      // Appends without checking for duplicates.
      this.Disks.Add(disk);
      this.DisksChanged?.Invoke(this, System.EventArgs.Empty);
    }
  }
}
