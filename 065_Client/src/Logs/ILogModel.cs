/*
 * Bindable, filterable log entry. It carries its type, group, key-value details, timestamps,
 * description, user, computer, Windows user, server, category and acknowledgement state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Logs.WorkspaceLog.Private;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Logs
{
    public interface ILogModel: INotifyPropertyChanged, IFilterable
    {
        LogType LogType { get; }
        string LogGroupType { get; }
        IEnumerable<LogKeyValue> LogKeyValuePairs { get; }
        /// <summary>
        /// Timestamp and ServerName can be set, while LocalTimestamp and the other members are
        /// read-only.
        /// </summary>
        DateTime Timestamp { get; set; }
        DateTime LocalTimestamp { get; }
        string Description { get; }
        string UserName { get; }
        string ComputerName { get; }
        string WindowsUser { get; }
        string ServerName { get; set; }
        ServerId ServerId { get; }
        string Category { get; }
        bool Acknowledged { get; }
    }
}
