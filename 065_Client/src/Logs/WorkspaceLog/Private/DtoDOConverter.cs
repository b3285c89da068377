/*
 * Static helpers that turn API DTOs into the client's alarm and log data objects, plus one
 * conversion of an alarm key-value back to a DTO. Each converter returns null for a null input.
 * The list converters build a new ObservableCollection by converting each element in order, so a
 * null element becomes a null entry. ConvertToAlarmDO nests the key-value and alarm procedure
 * conversions, and the LogObjectDto list converter calls ConvertToLogDO, which converts each
 * entry's key-value list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Client.Application.Alarms;
using Client.Application.Alarms.Private.Data;
using Client.Recording.Recordings;
using WindowsClientApi.Common;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Logs.WorkspaceLog.Private
{
    public static class DtoDOConverter
    {
        public static AlarmDO ConvertToAlarmDO(AlarmDto dto)
        {
            if (dto == null)
                return null;

            // The DTO's Description becomes the alarm's Message, and the sequence ids are wrapped
            // in a new RecordingsList. Key values and the alarm procedure go through their own
            // converters, so either can end up null.
            var alarm = new AlarmDO(dto.Id, dto.Version, dto.ServerId)
            {
                AlarmType = dto.AlarmType,
                Timestamp = dto.Timestamp,
                Message = dto.Description,
                Title = dto.Title,
                Recordings = new RecordingsList() { Ids = dto.SequenceIds },
                AlarmKeyValues = ToAlarmKeyValueDOList(dto.KeyValues),
                AlarmProcedure = ToAlarmProcedureDO(dto.AlarmProcedure),
                Acknowledged = dto.Acknowledged
            };        
            return alarm;
        }

        public static ObservableCollection<AlarmKeyValueDO> ToAlarmKeyValueDOList(IList<AlarmKeyValueDto> dtoList)
        {
            if (dtoList == null)
                return null;

            var alarmKeyValueDOs = new ObservableCollection<AlarmKeyValueDO>();
            foreach (AlarmKeyValueDto dto in dtoList)
            {
                alarmKeyValueDOs.Add(ToAlarmKeyValueDO(dto));
            }

            return alarmKeyValueDOs;
        }
    
        /// <summary>
        /// Converts in the opposite direction; only id, version, key and string value are carried,
        /// and no server id is passed to the DTO.
        /// </summary>
        public static AlarmKeyValueDto ToAlarmKeyValueDto(AlarmKeyValueDO kv)
        {
            if (kv == null)
                return null;

            var dto = new AlarmKeyValueDto(kv.Id, kv.Version)
            {
                Key = kv.Key,
                Value = kv.StringValue
            };
            return dto;
        }




        public static LogDO ConvertToLogDO(LogObjectDto dto)
        {
            if (dto == null)
                return null;

            var log = new LogDO()
            {
                LogType = dto.LogEntryLogType,
                Timestamp = dto.Timestamp,
                IsAuditLogType = dto.IsAuditLogType,
                LogKeyValuePairs = ConvertToLogKeyValueDOList(dto.LogKeyValuePairs)
            };
            return log;
        }

        public static LogKeyValueDO ConvertToLogKeyValueDO(LogKeyValueDto dto)
        {
            if (dto == null)
                return null;

            var logKeyValueDO = new LogKeyValueDO()
            {
                Key = dto.Key,
                StringValue = dto.Value
            };
            return logKeyValueDO;
        }

        public static ObservableCollection<LogKeyValueDO> ConvertToLogKeyValueDOList(IList<LogKeyValueDto> dtoList)
        {
            if (dtoList == null)
                return null;

            ObservableCollection<LogKeyValueDO> logKeyValueDOList = new ObservableCollection<LogKeyValueDO>();
            foreach (LogKeyValueDto dto in dtoList)
            {
                logKeyValueDOList.Add(ConvertToLogKeyValueDO(dto));
            }

            return logKeyValueDOList;
        }


        /// <summary>
        /// Shares its name with the key-value overload, and the compiler picks by the list's
        /// element type, so a bare null argument would be ambiguous and not compile. This overload
        /// produces LogDO objects, not key-values.
        /// </summary>
        public static ObservableCollection<LogDO> ConvertToLogKeyValueDOList(IList<LogObjectDto> dtoList)
        {
            if (dtoList == null)
                return null;

            ObservableCollection<LogDO> logDOList = new ObservableCollection<LogDO>();
            foreach (LogObjectDto dto in dtoList)
            {
                logDOList.Add(ConvertToLogDO(dto));
            }

            return logDOList;
        }

        public static AlarmProcedureDO ToAlarmProcedureDO(AlarmProcedureDto alarmProcedureDto)
        {
            if (alarmProcedureDto == null)
                return null;
            
            var alarmProcedureDO = new AlarmProcedureDO(alarmProcedureDto.Id, alarmProcedureDto.Version, alarmProcedureDto.ServerId)
            {
                FileName = alarmProcedureDto.FileName
            };
            return alarmProcedureDO;
        }

        public static AlarmKeyValueDO ToAlarmKeyValueDO(AlarmKeyValueDto dto)
        {
            if (dto == null)
                return null;

            // Key and Value map to Key and StringValue, mirroring ToAlarmKeyValueDto in the other
            // direction.
            var kv = new AlarmKeyValueDO(dto.Id, dto.Version, dto.ServerId)
            {
                Key = dto.Key,
                StringValue = dto.Value
            };
            return kv;
        }

    }
}
