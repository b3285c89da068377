/*
 * Declares a firmware information cache whose entries sit in a concurrent observable collection,
 * with property changes announced through INotifyPropertyChanged. Entries are added locally and
 * then pulled from or pushed to servers, and Start and Stop bound its running life. Also defines
 * the two kinds of firmware upgrade.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using WindowsClientApi.Common;

namespace Client.Common.Firmware
{
    public interface IFirmwareCacheService : INotifyPropertyChanged
    {
        Telvonex.UI.Mvvm.ConcurrentCollection.IConcurrentObservableCollection<FirmwareInfoModel> FirmwareInfos { get; }

        DateTime? LastModified { get; set; }

        void Start();

        void Stop();

        Task<IReadOnlyList<IdDto>> GetDevicesWithNewFirmwareAsync(IReadOnlyList<ServerId> serverIds);

        void Add(FirmwareInfoModel dto);

        /// <summary>
        /// Takes the saveAdded flag of the pull and the forcePush flag of the push.
        /// </summary>
        Task RefreshAsync(bool saveAdded, CancellationToken ct, bool forcePush = false);

        Task PullCacheAsync(bool saveAdded, CancellationToken ct);

        /// <summary>
        /// forcePush defaults to false, so callers must opt in to forcing.
        /// </summary>
        Task PushCacheAsync(IReadOnlyList<ServerId> serverIds, CancellationToken ct, bool forcePush = false);
    }

    public enum FirmwareUpgradeType
    {
        Standard,
        FactoryDefault,
    }
}
