/*
 * Maps alarm and log domain objects to the AlarmInfo and LogInfo records. Each public method
 * applies its private per-item converter to every element through the Convert extension. Field
 * values are copied across unchanged.
 */
using System;
using System.Collections.Generic;
using Client.Application.Alarms;

namespace Client.Logs.WorkspaceLog.Private
{
    internal static class Converter
    {
        internal static IEnumerable<AlarmInfo> ToAlarmInfoList(IEnumerable<AlarmDO> alarmDOList)
        {
            return alarmDOList.Convert(alarmDO => ToAlarmInfo(alarmDO));
        }

        internal static IEnumerable<LogInfo> ToLogInfoList(IEnumerable<LogDO> logDOList)
        {
            return logDOList.Convert(logDO => ToLogInfo(logDO));
        }

        private static AlarmInfo ToAlarmInfo(AlarmDO alarmDO)
        {
            return new AlarmInfo(alarmDO.LocalTimestamp, alarmDO.UITitle, alarmDO.Description);
        }

        private static LogInfo ToLogInfo(LogDO logDo)
        {
            // Argument order must follow the LogInfo constructor. Its adjacent string parameters
            // would swap silently if reordered.
            return new LogInfo(logDo.LocalTimestamp, logDo.Category, logDo.Description, logDo.UserName,
                logDo.ComputerName, logDo.WindowsUser);
        }
    }
}
