/*
 * Maps server alarm DTOs and log DTOs into client-side models. The alarm converters pass id,
 * version and server id to the model constructor, then fill in the rest. They share the helpers
 * for key-value lists and the alarm procedure, while the log converters build their key-value
 * collections the same way. The helpers pass null through: a null list, procedure or entry gives
 * null, not an empty value. The two alarm converters instead reject a null DTO.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using Client.Application.Alarms;
using Client.Common;
using Client.Logs.WorkspaceLog.Private;
using Client.Recording.Recordings;
using System.Linq;
using System.Collections.ObjectModel;
using Client.Application.Alarms.Private.Data;

namespace Client.Logs.WorkspaceLog
{
	public static class DtoModelConverter
	{
		/// <summary>
		/// Builds the alarm model shown to the user. Message and title come straight from the DTO's
		/// description and title, and the server name is stored as Sender.
		/// </summary>
		public static AlarmModel ConvertToAlarmModel(AlarmDto dto, string serverName)
		{
			dto.RequiresNotNull(nameof(dto));
			return new AlarmModel(dto.Id, dto.Version, dto.ServerId)
			{
				AlarmType = dto.AlarmType,
				Timestamp = dto.Timestamp,
				Message = dto.Description,
				Title = dto.Title,
				Recordings = new Recording.Recordings.RecordingsList() { Ids = dto.SequenceIds },
				AlarmKeyValues = ToAlarmKeyValueList(dto.KeyValues),
				AlarmProcedure = ToAlarmProcedure(dto.AlarmProcedure),
				Acknowledged = dto.Acknowledged,
				Sender = serverName
			};
		}

		/// <summary>
		/// The log-view form of an alarm keeps description and title as the Original fields and
		/// stores the server under ServerName.
		/// </summary>
		public static AlarmLogModel ConvertToAlarmLogModel(AlarmDto dto, string serverName)
		{
			dto.RequiresNotNull(nameof(dto));
			// A missing CameraIds list becomes an empty list, so this model never gets null here.
			// Each raw id is paired with the alarm's own server id: ids 3 and 7 from server S
			// become CameraId(3, S) and CameraId(7, S).
			var cameraIds = dto.CameraIds?.Select(id => new CameraId(id, dto.ServerId)).ToList() ?? new List<CameraId>();
			return new AlarmLogModel(dto.Id, dto.Version, dto.ServerId)
			{
				AlarmType = dto.AlarmType,
				Timestamp = dto.Timestamp,
				OriginalDescription = dto.Description,
				OriginalTitle = dto.Title,
				Recordings = new RecordingsList() { Ids = dto.SequenceIds },
				CameraIds = cameraIds,
				AlarmKeyValues = ToAlarmKeyValueList(dto.KeyValues),
				AlarmProcedure = ToAlarmProcedure(dto.AlarmProcedure),
				Acknowledged = dto.Acknowledged,
				ServerName = serverName,
			};
		}

		/// <summary>
		/// Null in gives null out, not an empty collection. A null entry inside the list stays a
		/// null element, because ToAlarmKeyValue returns null for it.
		/// </summary>
		public static ObservableCollection<AlarmKeyValue> ToAlarmKeyValueList(IList<AlarmKeyValueDto> dtoList)
		{
			if (dtoList == null) return null;
			ObservableCollection<AlarmKeyValue> alarmValueList = new ObservableCollection<AlarmKeyValue>();
			foreach (AlarmKeyValueDto item in dtoList)
			{
				alarmValueList.Add(ToAlarmKeyValue(item));
			}
			return alarmValueList;
		}

		/// <summary>
		/// Unlike the alarm converters, a null DTO returns null here instead of failing a
		/// precondition check.
		/// </summary>
		public static LogModel ConvertToLogModel(LogObjectDto dto, string serverName)
		{
			if (dto == null)
			{
				return null;
			}

			return new LogModel(dto.ServerId)
			{
				LogType = dto.LogEntryLogType,
				Timestamp = dto.Timestamp,
				IsAuditLogType = dto.IsAuditLogType,
				LogKeyValuePairs = ConvertToLogKeyValueList(dto.LogKeyValuePairs),
				ServerName = serverName
			};
		}

		/// <summary>
		/// Picks the concrete model from IsAuditLogType: audit entries become AuditLogModel and all
		/// others become EventLogModel. A null DTO gives null.
		/// </summary>
		public static ILogModel ConvertToEventAuditLogModel(LogObjectDto dto, string serverName)
		{
			if (dto == null)
			{
				return null;
			}

			// The shared values are computed once, so the key-value list is converted only one
			// time, whichever branch runs.
			var baseObject = new
			{
				LogType = dto.LogEntryLogType,
				Timestamp = dto.Timestamp,
				LogKeyValuePairs = ConvertToLogKeyValueList(dto.LogKeyValuePairs),
				ServerName = serverName,
			};

			if (dto.IsAuditLogType)
			{
				return new AuditLogModel(dto.ServerId)
				{
					LogType = baseObject.LogType,
					Timestamp = baseObject.Timestamp,
					LogKeyValuePairs = baseObject.LogKeyValuePairs,
					ServerName = baseObject.ServerName,
				};
			}

			return new EventLogModel(dto.ServerId)
			{
				LogType = baseObject.LogType,
				Timestamp = baseObject.Timestamp,
				LogKeyValuePairs = baseObject.LogKeyValuePairs,
				ServerName = baseObject.ServerName,
			};
		}

		public static LogKeyValue ConvertToLogKeyValue(LogKeyValueDto dto)
		{
			if (dto == null)
			{
				return null;
			}

			return new LogKeyValue
			{
				Key = dto.Key,
				StringValue = dto.Value,
			};
		}

		/// <summary>
		/// Same null rules as ToAlarmKeyValueList: a null list gives null, and a null item becomes
		/// a null element.
		/// </summary>
		public static ObservableCollection<LogKeyValue> ConvertToLogKeyValueList(IList<LogKeyValueDto> dtoList)
		{
			if (dtoList == null)
			{
				return null;
			}

			var collection = new ObservableCollection<LogKeyValue>();
			foreach (var item in dtoList)
			{
				collection.Add(ConvertToLogKeyValue(item));
			}

			return collection;
		}

		/// <summary>
		/// Apart from id, version and server id, only FileName is copied.
		/// </summary>
		public static AlarmProcedure ToAlarmProcedure(AlarmProcedureDto alarmProcedureDto)
		{
			if (alarmProcedureDto == null)
			{
				return null;
			}

			return new AlarmProcedure(alarmProcedureDto.Id, alarmProcedureDto.Version, alarmProcedureDto.ServerId)
			{
				FileName = alarmProcedureDto.FileName,
			};
		}

		public static AlarmKeyValue ToAlarmKeyValue(AlarmKeyValueDto dto)
		{
			if (dto == null)
				return null;
			return new AlarmKeyValue(dto.Id, dto.Version, dto.ServerId)
			{
				Key = dto.Key,
				StringValue = dto.Value,
			};
		}
	}
}
