/*
 * Turns alarm and log models into read-only snapshot objects that hold plain values. Each list
 * method maps its input through a private per-item converter. ToLogInfo reads an ILogModel's
 * display properties and ToAlarmInfo reads an AlarmModel's, and each passes them to the
 * constructor of LogInfo or AlarmInfo. Those snapshot properties are get-only, so later changes to
 * a model do not reach a snapshot that is already built.
 */
using System;
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Application.Alarms;
using Client.Logs;
using WindowsClientApi.Common.AlarmHandling;

namespace Client.Logs.WorkspaceLog
{
    internal static class Converter
    {
        internal static IEnumerable<AlarmInfo> ToAlarmInfoList(IEnumerable<AlarmModel> alarmDOList)
        {
            // Convert comes from Telvonex.UI.Mvvm and maps each model with the given function.
            return alarmDOList.Convert(ToAlarmInfo);
        }

        /// <summary>
        /// Accepts any ILogModel, so alarm, audit, event and plain log entries can be mixed in one
        /// input sequence.
        /// </summary>
        internal static IEnumerable<LogInfo> ToLogInfoList(IEnumerable<ILogModel> logDOList)
        {
            return logDOList.Convert(ToLogInfo);
        }

        private static AlarmInfo ToAlarmInfo(AlarmModel alarmModel)
        {
            // The model's Sender is stored as the snapshot's ServerName.
            return new AlarmInfo(alarmModel.LocalTimestamp,
                      alarmModel.UITitle,
                      alarmModel.Description,
                      alarmModel.Sender);
        }

        private static LogInfo ToLogInfo(ILogModel logModel)
        {
            // Arguments must follow the constructor's parameter order, which puts the log group
            // type last even though LogGroupType is declared second. Description and Category on
            // the shown models are translated on each read, so this captures the text as it is at
            // that moment.
            return new LogInfo(logModel.LocalTimestamp,
                logModel.Category,
                logModel.Description,
                logModel.UserName,
                logModel.ComputerName,
                logModel.WindowsUser,
                logModel.ServerName,
                logModel.LogGroupType);
        }
    }

    public class LogInfo
    {
        public LogInfo(
            DateTime localTimestamp,
            string category,
            string description,
            string userName,
            string computerName,
            string windowsUser,
            string serverName,
            string logGroupType)
        {
            LocalTimestamp = localTimestamp;
            Category = category;
            Description = description;
            UserName = userName;
            ComputerName = computerName;
            WindowsUser = windowsUser;
            ServerName = serverName;
            LogGroupType = logGroupType;
        }

        public DateTime LocalTimestamp { get; }

        public string LogGroupType { get; }

        public string Category { get; }

        public string Description { get; }

        public string UserName { get; }

        public string ComputerName { get; }

        public string WindowsUser { get; }

        public string ServerName { get; }
    }

    public class AlarmInfo
    {
        public AlarmInfo(
            DateTime localTimestamp,
            string uiTitle,
            string description,
            string serverName)
        {
            LocalTimestamp = localTimestamp;
            UITitle = uiTitle;
            Description = description;
            ServerName = serverName;
        }

        public DateTime LocalTimestamp { get; }

        public string UITitle { get; }

        public string Description { get; }

        public string ServerName { get; }
    }
}
