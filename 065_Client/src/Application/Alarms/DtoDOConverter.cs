/*
 * Maps alarms, their key/value pairs and their procedure between the server transfer objects and
 * the client data objects, in both directions. Every method returns null for a null input, and the
 * alarm converters call the key/value and procedure converters for the nested parts. The field
 * names differ across the two sides: DTO Description maps to DO Message, and DTO SequenceIds maps
 * to the DO's Recordings.Ids.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Alarms.Private.Data;
using WindowsClientApi.Common.AlarmHandling;

#endregion

namespace Client.Application.Alarms
{
	/// <summary>
	/// Convenience functions for converting DOs and DTOs
	/// </summary>
	public static class DtoDOConverter
	{
		#region Alarm

		public static AlarmDO ConvertToAlarmDO(AlarmDto dto)
		{
			if (dto == null)
				return null;

			// The DTO's server id is cast to ServerId here; ConvertToAlarmDto casts it back to
			// Guid.
			return new AlarmDO(dto.Id, dto.Version, (ServerId)dto.ServerId)
			{
				AlarmType = dto.AlarmType,
				Timestamp = dto.Timestamp,
				Message = dto.Description,
				Title = dto.Title,
				Recordings = new Recording.Recordings.RecordingsList() { Ids = dto.SequenceIds },
				AlarmKeyValues = ToAlarmKeyValueDOList(dto.KeyValues),
				AlarmProcedure = ToAlarmProcedureDO(dto.AlarmProcedure),
				Acknowledged = dto.Acknowledged
			};
		}

		public static IEnumerable<AlarmDO> ConvertToAlarmDOs(IEnumerable<AlarmDto> dtos)
		{
			if (dtos == null)
				return null;

			// Select is lazy, so every enumeration of the result builds new AlarmDO instances
			// rather than reusing earlier ones.
			return dtos.Select(dto => ConvertToAlarmDO(dto));
		}

		public static AlarmDto ConvertToAlarmDto(AlarmDO alarmDO)
		{
			if (alarmDO == null)
				return null;

			// Only this alarm constructor gets the server id; the nested key/value and procedure
			// DTOs are built from Id and Version alone.
			return new AlarmDto((Guid)alarmDO.ServerId, alarmDO.Id, alarmDO.Version)
			{
				AlarmType = alarmDO.AlarmType,
				Timestamp = alarmDO.Timestamp,
				Description = alarmDO.Message,
				Title = alarmDO.Title,
				SequenceIds = alarmDO.Recordings.Ids,
				KeyValues = ToAlarmKeyValueDtoList(alarmDO.AlarmKeyValues),
				AlarmProcedure = ToAlarmProcedureDto(alarmDO.AlarmProcedure),
				Acknowledged = alarmDO.Acknowledged
			};
		}

		#endregion

		#region AlarmKeyValue

		public static AlarmKeyValueDO ToAlarmKeyValueDO(AlarmKeyValueDto dto)
		{
			if (dto == null)
				return null;

			return new AlarmKeyValueDO(dto.Id, dto.Version, (ServerId)dto.ServerId)
			{
				Key = dto.Key,
				StringValue = dto.Value
			};
		}

		public static ObservableCollection<AlarmKeyValueDO> ToAlarmKeyValueDOList(IList<AlarmKeyValueDto> dtoList)
		{
			if (dtoList == null)
				return null;

			var keyValueList = new ObservableCollection<AlarmKeyValueDO>();
			// A null entry in the input becomes a null entry in the collection, because
			// ToAlarmKeyValueDO returns null for it.
			foreach (var kv in dtoList)
				keyValueList.Add(ToAlarmKeyValueDO(kv));

			return keyValueList;
		}

		public static AlarmKeyValueDto ToAlarmKeyValueDto(AlarmKeyValueDO kv)
		{
			if (kv == null)
				return null;

			return new AlarmKeyValueDto(kv.Id, kv.Version) { Key = kv.Key, Value = kv.StringValue };
		}

		public static IList<AlarmKeyValueDto> ToAlarmKeyValueDtoList(IList<AlarmKeyValueDO> doList)
		{
			if (doList == null)
				return null;

			// Unlike the DO direction, this returns a plain List rather than an
			// ObservableCollection.
			return doList.Select(alarmKeyValue => ToAlarmKeyValueDto(alarmKeyValue)).ToList();
		}

		#endregion

		#region AlarmProcedure

		public static AlarmProcedureDO ToAlarmProcedureDO(AlarmProcedureDto alarmProcedureDto)
		{
			if (alarmProcedureDto == null)
				return null;

			return new AlarmProcedureDO(alarmProcedureDto.Id, alarmProcedureDto.Version, (ServerId)alarmProcedureDto.ServerId)
			{
				FileName = alarmProcedureDto.FileName
			};
		}

		public static AlarmProcedureDto ToAlarmProcedureDto(AlarmProcedureDO alarmProcedureDO)
		{
			if (alarmProcedureDO == null)
				return null;

			return new AlarmProcedureDto(alarmProcedureDO.Id, alarmProcedureDO.Version)
			{
				FileName = alarmProcedureDO.FileName
			};
		}

		#endregion
	}
}
