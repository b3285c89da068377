/*
 * Maps server storage records onto StorageModel objects and back into the id and record shapes the
 * server takes. ToModel picks a mapping by the concrete storage type. NAS and local disk copy
 * their fields almost one to one. A recorder is matched by device id against the supplied aux
 * device list, which yields its web access details, name and product type. The extension methods
 * go the other way and need the model's Id, and for records also its Version, to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using Client.Application.Hyperlink;
using Client.Configuration.Storage.Management.Data;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement;

namespace Client.Configuration.Storage.Management.Private
{
    internal static class StorageModelConverter
    {
        public static StorageModel ToModel(StorageDto storageDto, string serverName, IReadOnlyList<AuxDeviceDto> devices)
        {
            var serverId = storageDto.ServerId;

            var id = storageDto.StorageRecord.Id;
            var version = storageDto.StorageRecord.Version;

            switch (storageDto)
            {
                case NasDto nas:

                    // NAS takes RecordingsSize unchanged, and StorageName is the root path
                    // followed directly by the recording directory with no separator added.
                    var nasModel = new StorageModel(id, version, serverId)
                    {
                        Capacity = nas.TotalCapacity,
                        Free = nas.FreeCapacity,
                        DiskStatus = nas.DiskStatus,
                        MaxUsePercent = nas.MaxUsePercent,
                        RecordingDirectory = nas.RecordingDirectory,
                        RecordingsSize = nas.RecordingsSize,
                        RootDirectory = nas.RootPath,
                        VolumeLabel = nas.VolumeLabel,
                        ServerName = serverName,
                        StorageName = Txt.I($"{nas.RootPath}{nas.RecordingDirectory}")
                    };

                    return nasModel;

                case LocalDiskDto local:

                    // Unlike the NAS branch, RecordingsSize is clamped to the space actually in
                    // use on the disk; see ToRecordingsSize.
                    var model = new StorageModel(id, version, serverId)
                    {
                        Capacity = local.TotalCapacity,
                        Free = local.FreeCapacity,
                        DiskStatus = local.DiskStatus,
                        MaxUsePercent = local.MaxUsePercent,
                        RecordingDirectory = local.RecordingDirectory,
                        RecordingsSize = ToRecordingsSize(local.FreeCapacity, local.TotalCapacity, local.RecordingsSize),
                        RootDirectory = local.RootPath,
                        VolumeLabel = local.VolumeLabel,
                        ServerName = serverName,
                        StorageName = Txt.I($"{local.RootPath}{local.RecordingDirectory}")
                    };

                    return model;

                case TelvonexRecorderDto telvonexRecorder:

                    var telvonexRecorderDeviceId = telvonexRecorder.DeviceId.Id;
                    // Devices are matched on id equality; if several share the id, the first in
                    // list order is used.
                    var telvonexRecorderDevice = devices.FirstOrDefault(device => device.Id == telvonexRecorderDeviceId);
                    
                    // A matching device must exist, because its model, name, address, API mode and
                    // product type are all read below.
                    Asserter.Requires(telvonexRecorderDevice != null, Txt.I($"Could not find Aux device for {telvonexRecorderDeviceId}"));
                    
                    // The address is null when the device has no connection object.
                    var webSupport = new WebSupport(serverId, telvonexRecorderDeviceId, telvonexRecorderDevice.Model, telvonexRecorderDevice.Name, telvonexRecorderDevice.DeviceConnection?.MainAddress, telvonexRecorderDevice.ApiMode);
                    // The literal and null arguments are positional, so check them against the
                    // constructor's parameter order before changing them. Total minus free is
                    // unsigned, so it wraps if free ever exceeds total. The storage name is device
                    // name, a backslash and the disk id, e.g. device Rec1 with disk id 2 gives
                    // Rec1\2.
                    var telvonexRecorderModel = new StorageModel(
                        id,
                        version,
                        serverId,
                        telvonexRecorder.TotalCapacity, 
                        telvonexRecorder.FreeCapacity, 
                        telvonexRecorder.DiskStatus,
                        telvonexRecorder.RaidStatus, 
                        telvonexRecorder.RaidLevel, 
                        100, 
                        null, 
                        telvonexRecorder.TotalCapacity - telvonexRecorder.FreeCapacity,
                        null, 
                        null,
                        serverName,
                        Txt.I($"{telvonexRecorderDevice.Name}\\{telvonexRecorder.DiskId}"),
                        telvonexRecorderDevice.ProductType,
                        telvonexRecorderDeviceId, true, webSupport) {RecorderFirmwareVersion = telvonexRecorder.FirmwareVersion};

                    return telvonexRecorderModel;

                default:
                    // Any other storage subtype ends here with an ArgumentException naming its
                    // runtime type.
                    throw new ArgumentException(Txt.I($"Unknown storage type: {storageDto.GetType()}"));
            }
        }

        /// <summary>
        /// Reads Id.Value without a check, so a model whose Id is null throws
        /// InvalidOperationException here.
        /// </summary>
        public static StorageIdDto ToStorageIdDto(this StorageModel storageModel)
        {
            return new StorageIdDto(storageModel.ServerId, storageModel.Id.Value);
        }

        /// <summary>
        /// Asserts that both Id and Version are present before unwrapping them into the record.
        /// </summary>
        public static StorageRecordDto ToStorageRecordDto(this StorageModel storage)
        {
            Telvonex.Core.Contracts.Asserter.Requires(storage.Id.HasValue);
            Telvonex.Core.Contracts.Asserter.Requires(storage.Version.HasValue);
            
            return new StorageRecordDto(storage.ServerId, storage.Id.Value, storage.Version.Value);
        }

        /// <summary>
        /// Returns the smaller of the reported recordings size and the used space. For example,
        /// total 1000, free 300 and recordings 800 gives used 700 and a result of 700. If free
        /// exceeds total, the subtraction wraps to a huge value and the recordings size is
        /// returned.
        /// </summary>
        private static ulong ToRecordingsSize(ulong freeCapacity, ulong totalCapacity, ulong recordingsSize)
        {
            var used = totalCapacity - freeCapacity;

            return recordingsSize < used ? recordingsSize : used;
        }
    }
}
