/*
 * Converts storage identities between server DTOs and client models. ToModel dispatches on the
 * DTO's runtime type to the matching model subclass. It copies the server id and display name in
 * every case, plus the root path or the device id. Any other type fails through the asserter. The
 * ToDto overloads rebuild the DTO from each model type.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using Client.Configuration.Storage.Management.StorageIdentity.Data;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;

namespace Client.Configuration.Storage.Management.StorageIdentity.Private
{
    public static class StorageIdentityConverter
    {
        public static StorageIdentityModel ToModel(StorageIdentityDto identity)
        {

            ServerId serverId = identity.ServerId;
            string displayName = identity.DisplayName;

            return identity switch
            {
                LocalDiskIdentityDto onLocalDisk => new LocalDiskIdentityModel(serverId, displayName, onLocalDisk.RootPath),
                NasIdentityDto nas => new NasIdentityModel(serverId, displayName, nas.RootPath),
                TelvonexRecorderIdentityDto telvonexRecorder => new TelvonexRecorderIdentityModel(serverId, displayName, telvonexRecorder.DeviceId),
                _ => throw Asserter.FailException(Txt.I($"Type {identity.GetType()} is not supported"))
            };

        }

        public static LocalDiskIdentityDto ToDto(this LocalDiskIdentityModel localDisk)
        {
            return new LocalDiskIdentityDto(localDisk.ServerId, localDisk.DisplayName, localDisk.RootPath);
        }

        public static NasIdentityDto ToDto(this NasIdentityModel nas)
        {
            return new NasIdentityDto(nas.ServerId, nas.DisplayName, nas.RootPath);
        }

        /// <summary>
        /// Unlike the other two overloads this one is not an extension method, so it must be called
        /// as StorageIdentityConverter.ToDto(model).
        /// </summary>
        public static TelvonexRecorderIdentityDto ToDto(TelvonexRecorderIdentityModel telvonexRecorder)
        {
            return new TelvonexRecorderIdentityDto(telvonexRecorder.ServerId, telvonexRecorder.DisplayName, telvonexRecorder.DeviceId);
        }
    }
}
