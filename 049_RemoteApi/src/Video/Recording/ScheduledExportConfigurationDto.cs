/*
 * Configures a scheduled export of recordings as a database entity. It covers whether the export
 * is enabled, which cameras it takes (all, or SelectedCameras), the target directory and its share
 * credentials, what goes with the files, the ScheduleDto, and the container format. The alias
 * picks ScheduleDto from the Schedules namespace.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Cameras;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using ScheduleDto = WindowsClientApi.Services.Schedules.Dtos.ScheduleDto;

    [DataContract]
    public class ScheduledExportConfigurationDto : DBDto
    {
        [DataMember]
        public bool IsEnabled { get; set; }

        [DataMember]
        public bool IsAllCamerasSelected { get; set; }

        /// <summary>
        /// No list is created here, so this is null until it is assigned.
        /// </summary>
        [DataMember]
        public IList<MinimalCameraDto> SelectedCameras { get; set; }

        [DataMember]
        public string ExportDirectoryPath { get; set; }

        [DataMember]
        public bool IncludePlaylist { get; set; }

        [DataMember]
        public bool IncludeDigitalSignature { get; set; }

        [DataMember]
        public ScheduleDto Schedule { get; set; }

        [DataMember]
        public DateTime? LastCompletedExport { get; set; }

        [DataMember]
        public string DigitalSignaturePassword { get; set; }

        /// <summary>
        /// The credentials of the network share named by ExportDirectoryPath, when it is one.
        /// </summary>
        [DataMember]
        public string NetworkShareUsername { get; set; }

        [DataMember]
        public string NetworkSharePassword { get; set; }

        [DataMember]
        public MediaContainerFormatDto MediaContainerFormat { get; set; }

        /// <summary>
        /// Passes a null id and version to DBDto.
        /// </summary>
        public ScheduledExportConfigurationDto() : base(null, null)
        {
        }

        public ScheduledExportConfigurationDto(int? id, int? version) : base(id, version)
        {
        }
    }
}
