/*
 * Turns a log DTO into the matching client log model. Audit, event and alarm DTOs each build their
 * own model type with type-specific fields, then the shared fields are copied onto whichever model
 * was built. Null input and unrecognised DTO types both give null. Blank user, computer, Windows
 * user and component names are shown as a dash.
 */
namespace Client.Logs.Data
{
    using System.Collections.Generic;
    using System.Linq;

    using global::Client.Application.Alarms;
    using global::Client.Common;

    using Telvonex.ClientCommunication.Servers;

    using WindowsClientApi.Common;
    using WindowsClientApi.Common.AlarmHandling;
    using WindowsClientApi.Common.LogHandling.Dtos;

    public static class LogConverter
    {
        public static LogModelBase Convert(LogDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            LogModelBase logModel = null;
            switch (dto)
            {
                case AuditLogDto auditLog:
                    logModel = new AuditLogModel(dto.Id, dto.Version, dto.ServerId)
                    {
                        ComponentName = auditLog.ComponentName
                    };
                    break;
                case EventLogDto eventLog:
                    logModel = new EventLogModel(dto.Id, dto.Version, dto.ServerId);
                    break;
                case AlarmDto alarm:
                    // A null camera list becomes an empty list, so CameraIds is never null; ids
                    // [3, 7] become two CameraIds carrying the DTO's server id.
                    List<CameraId> cameraIds = alarm.CameraIds?.Select(id => new CameraId(id, dto.ServerId)).ToList() ?? new List<CameraId>();
                    logModel = new AlarmLogModel(dto.Id, dto.Version, dto.ServerId)
                    {
                        AlarmType = alarm.AlarmType,
                        OriginalTitle = alarm.Title,
                        CameraIds = cameraIds,
                        AlarmProcedure = ToAlarmProcedure(alarm.AlarmProcedure),
                        Acknowledged = alarm.Acknowledged,
                        ComponentName = alarm.ComponentName,
                    };
                    break;
            }

            if (logModel == null)
            {
                return null;
            }

            // Timestamp, description, details and category are copied unchanged; only the name
            // fields below go through ToDefault.
            logModel.Timestamp = dto.Timestamp;
            logModel.Description = dto.Description;
            logModel.Details = dto.Details;
            logModel.UserName = ToDefault(dto.UserName);
            logModel.WindowsUser = ToDefault(dto.WindowsUserName);
            logModel.ComputerName = ToDefault(dto.ComputerName);
            logModel.Category = dto.Category;
            logModel.ComponentName = ToDefault(dto.ComponentName);
            return logModel;
        }

        private static string ToDefault(string value)
        {
            // For example, null, "" and "   " all become "-", while "admin" stays "admin".
            return !string.IsNullOrWhiteSpace(value) ? value : "-";
        }

        /// <summary>
        /// A missing procedure stays null; otherwise only id, version, server id and file name are
        /// carried over.
        /// </summary>
        private static AlarmProcedure ToAlarmProcedure(AlarmProcedureDto alarmProcedureDto)
        {
            if (alarmProcedureDto == null)
            {
                return null;
            }

            return new AlarmProcedure(alarmProcedureDto.Id, alarmProcedureDto.Version, alarmProcedureDto.ServerId)
            {
                FileName = alarmProcedureDto.FileName
            };
        }
    }
}
