/*
 * Bindable model of one audit or event log entry from a server. Only timestamp, log type, server
 * name, audit flag and key-value pairs are stored; description, category and the user, computer
 * and Windows user fields are derived through LogTranslator on every read, so they follow changes
 * to the pairs.
 */
using System;

using System.Collections.Generic;


using System.Globalization;

using System.Linq;

using Telvonex.ClientCommunication.Servers;

using Telvonex.UI.Mvvm;


using WindowsClientApi.Common.LogHandling.Dtos;



namespace Client.Logs.Private

{
  public class LogModel : Notifier, ILogModel, IFilterable

  {

    public LogModel(ServerId serverId)

    {

      ServerId = serverId;

    }



    public ServerId ServerId { get; }

    /// <summary>
    /// Fixed values: these entries always count as acknowledged and have no group type.
    /// </summary>
    public bool Acknowledged => true;

    public string LogGroupType => string.Empty;



    public DateTime Timestamp { get => Get<DateTime>(); set => Set(value); }



    /// <summary>
    /// Converted on each read; a timestamp of Kind Unspecified is treated as UTC by ToLocalTime.
    /// </summary>
    public DateTime LocalTimestamp => Timestamp.ToLocalTime();



    public LogType LogType { get => Get<LogType>(); set => Set(value); }



    /// <summary>
    /// LogKeyValuePairs must be set before the derived properties are read, because ToList on a
    /// null sequence throws.
    /// </summary>
    public string Description => LogTranslator.Translate(LogKeyValuePairs.ToList(), LogType);



    public string UserName => LogTranslator.GetKeyValue(LogKeyValuePairs.ToList(), LogKey.UserName);



    public string ComputerName => LogTranslator.GetKeyValue(LogKeyValuePairs.ToList(), LogKey.ComputerName);



    public string WindowsUser => LogTranslator.GetKeyValue(LogKeyValuePairs.ToList(), LogKey.WindowsUser);



    public bool IsAuditLogType { get => Get<bool>(); set => Set(value); }

    public string ServerName { get => Get<string>(); set => Set(value); }



    public string Category => LogTranslator.CategorizeAndTranslateToString(LogType);



    public IEnumerable<ILogKeyValue> LogKeyValuePairs { get => Get<IEnumerable<LogKeyValueViewModel>>(); set => Set(value); }



    /// <summary>
    /// Search text comes from the timestamp, formatted in the current culture, and five text
    /// fields; category is not searchable.
    /// </summary>
    public object[] GetFilterableObjects()

    {

      return new object[] { 

        LocalTimestamp.ToString(CultureInfo.CurrentCulture), Description, WindowsUser, ComputerName, UserName, ServerName 

      };

    }

  

    public override string ToString()

    {

      return string.Join(";", LocalTimestamp, Category, Description, UserName, ComputerName, WindowsUser, ServerName);

    }

  }

}
