/*
 * Carries the Guid that identifies a started system backup back to the caller; its public setter
 * leaves it replaceable after construction.
 */
using System;

namespace ExternalApi.AcsApi.Common.SystemBackup.Dtos
{
    public class StartSystemBackupResponseDto
    {
        public StartSystemBackupResponseDto(Guid systemBackupId)
        {
            SystemBackupId = systemBackupId;
        }

        public Guid SystemBackupId { get; set; }
    }
}
