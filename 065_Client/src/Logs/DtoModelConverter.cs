/*
 * Turns log and alarm transfer objects received from a server into client-side models and view
 * models. ConvertToAlarmLogModel builds an alarm model and hands its nested parts to
 * ToAlarmKeyValueList, ToAlarmKeyValue and ToAlarmProcedure. ConvertToEventAuditLogModel picks an
 * audit or event model from one flag on the transfer object. Apart from ConvertToAlarmLogModel,
 * which checks its argument first, the converters return null for null input instead of failing,
 * so callers must allow null models and null collections.
 */
using System.Collections.Generic;

using System.Collections.ObjectModel;

using System.Diagnostics.CodeAnalysis;

using System.Linq;

using Telvonex.Core.Contracts;

using Client.Application.Alarms;

using Client.Common;

using Client.Logs.Private;

using WindowsClientApi.Common.AlarmHandling;

using WindowsClientApi.Common.LogHandling.Dtos;
using Client.Application.Alarms.Private.Data;



namespace Client.Logs

{

  public static class DtoModelConverter

  {

    public static AlarmLogModel ConvertToAlarmLogModel(AlarmDto dto, string serverName)

    {

      Parameter.RequiresNotNull(dto);



      // Camera ids arrive as bare values, so each is paired with the alarm's server id; a missing
      // list becomes an empty one, so CameraIds is never null here.
      var cameraList = dto.CameraIds?.Select(id => new CameraId(id, dto.ServerId)).ToList() ?? new List<CameraId>();



      // The sequence id list is handed to the recordings object as-is, not copied, and key values,
      // unlike camera ids, stay null when the transfer object carries none.
      var returnViewModel = new AlarmLogModel(dto.Id, dto.Version, dto.ServerId)

      {

        AlarmType = dto.AlarmType,

        Timestamp = dto.Timestamp,

        OriginalDescription = dto.Description,

        OriginalTitle = dto.Title,

        Recordings = new RecordingsList() { Ids = dto.SequenceIds },

        CameraIds = cameraList,

        AlarmKeyValues = ToAlarmKeyValueList(dto.KeyValues),

        AlarmProcedure = ToAlarmProcedure(dto.AlarmProcedure),

        Acknowledged = dto.Acknowledged,

        ServerName = serverName,

      };



      return returnViewModel;

    }



    /// <summary>
    /// A null element yields a null entry, because ToAlarmKeyValue returns null rather than being
    /// skipped; the output keeps the input's order and count.
    /// </summary>
    public static ObservableCollection<AlarmKeyValue> ToAlarmKeyValueList(IList<AlarmKeyValueDto> dtoList)

    {

      if (dtoList == null)

      {

        return null;

      }



      var keyValuePairs = new ObservableCollection<AlarmKeyValue>();

      foreach (var dto in dtoList)

      {

        keyValuePairs.Add(ToAlarmKeyValue(dto));

      }

      return keyValuePairs;

    }



    public static ILogModel ConvertToEventAuditLogModel(AuditOrEventObjectDto dto, string serverName)

    {

      if (dto == null)

      {

        return null;

      }



      // This flag alone selects the model type; both branches fill the same four properties, so a
      // false flag always yields an event model.
      if (dto.IsAuditLogType)

      {

        return new AuditLogModel(dto.ServerId)

        {

          LogType = dto.LogEntryLogType,

          Timestamp = dto.Timestamp,

          LogKeyValuePairs = WorkspaceLog.DtoModelConverter.ConvertToLogKeyValueList(dto.LogKeyValuePairs),

          ServerName = serverName

        };

      }

      return new EventLogModel(dto.ServerId)

      {

        LogType = dto.LogEntryLogType,

        Timestamp = dto.Timestamp,

        LogKeyValuePairs = WorkspaceLog.DtoModelConverter.ConvertToLogKeyValueList(dto.LogKeyValuePairs),

        ServerName = serverName

      };

    }



    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Instance needed for binding")]

    public static LogKeyValueViewModel ConvertToLogKeyValue(LogKeyValueDto dto)

    {

      if (dto == null)

      {

        return null;

      }



      return new LogKeyValueViewModel()

      {

        Key = dto.Key,

        StringValue = dto.Value

      };

    }



    /// <summary>
    /// Same null rules as ToAlarmKeyValueList: a null list gives null, and null elements give null
    /// entries.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Instance needed for binding")]

    public static ObservableCollection<LogKeyValueViewModel> ConvertToLogKeyValueList(IList<LogKeyValueDto> dtoList)

    {

      if (dtoList == null)

      {

        return null;

      }



      var keyValuePairs = new ObservableCollection<LogKeyValueViewModel>();

      foreach (var dto in dtoList)

      {

        keyValuePairs.Add(ConvertToLogKeyValue(dto));

      }

      return keyValuePairs;

    }

    

    public static AlarmProcedure ToAlarmProcedure(AlarmProcedureDto alarmProcedureDto)

    {

      if (alarmProcedureDto == null)

      {

        return null;

      }



      // Besides the id, version and server id, only the file name is carried over.
      return new AlarmProcedure(alarmProcedureDto.Id, alarmProcedureDto.Version, alarmProcedureDto.ServerId)

      {

        FileName = alarmProcedureDto.FileName

      };

    }

    public static AlarmKeyValue ToAlarmKeyValue(AlarmKeyValueDto dto)

    {

      if (dto == null)

      {

        return null;

      }



      return new AlarmKeyValue(dto.Id, dto.Version, dto.ServerId)

      {

        Key = dto.Key,

        StringValue = dto.Value

      };

    }

  }

}
