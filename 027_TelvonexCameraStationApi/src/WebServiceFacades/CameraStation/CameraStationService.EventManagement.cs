/*
 * Implements the event-management part: reading the latest alarm, the alarms after a given one, a
 * time-filtered alarm list, and acknowledging alarms. All public methods pass the event-management
 * toggle, read alarms through the alarm service, and convert each AlarmEntity to the contract's
 * AlarmInformation with TryConvertToAlarmInformation. That converter returns null for alarms it
 * cannot map, so callers drop nulls before paging or returning. GetAlarmKeyValue decides the
 * reported type and which log parameter supplies the value. Service and conversion errors reach
 * the caller as InternalDeviceError faults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.CameraStationApi.WebServiceFacades.Common;
using Telvonex.CameraStationApi.WebServiceFacades.Error;
using Telvonex.Core.Logging;
using CA.Core;
using CA.Core.FeatureToggling;
using CA.Core.Text;
using JetBrains.Annotations;
using Server.Common.AlarmHandling;
using Server.Common.AlarmHandling.Private.Adapters.Persistence;
using Server.Common.Remoting;
using Server.Common.Transactions;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Telvonex.CameraStationApi.WebServiceFacades.CameraStation
{
    using CameraStation = Telvonex.CameraStationApi.CameraStation;

    public partial class CameraStationService
    {
        /// <summary>
        /// Returns the newest alarm that can be converted. Each round asks for one more alarm than
        /// the last and tries only the last alarm returned.
        /// </summary>
        public virtual CameraStation.AlarmInformation GetLatestAlarm()
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationEventManagementEnabled, nameof(GetLatestAlarm));

            try
            {
                // maxTries is both the round number and how many alarms are requested. For
                // example, if the first alarm fails to convert, round 2 asks for two alarms and
                // tries the last of those two.
                var maxTries = 0;
                CameraStation.AlarmInformation alarm;
                do
                {
                    maxTries++;
                    var alarms = AlarmService.GetLatestAlarms(maxTries);
                    // Fewer alarms than requested means every stored alarm was tried without
                    // finding one that converts.
                    if (alarms.Count < maxTries)
                    {
                        throw CameraStationFaultException.InternalDeviceError("No alarms of types supported by SDK in database");
                    }
                    
                    alarm = TryConvertToAlarmInformation(alarms.Last());
                } while (alarm == null);

                return alarm;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw CameraStationFaultException.InternalDeviceError(e.Message);
            }
        }

        public virtual CameraStation.GetCurrentAlarmsResponse GetCurrentAlarms(
            CameraStation.GetCurrentAlarmsRequest request)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationEventManagementEnabled, nameof(GetCurrentAlarms));

            // The event token must be a non-empty numeric alarm id; otherwise an InvalidEventToken
            // fault is raised before the alarm service is called.
            if (string.IsNullOrEmpty(request.EventToken))
            {
                throw CameraStationFaultException.InvalidEventToken("Alarm id null or empty.");
            }
            var alarmId = request.EventToken.TryParseInt();
            if (alarmId == null)
            {
                throw CameraStationFaultException.InvalidEventToken("Event token string was in wrong format.");
            }
            var response = new CameraStation.GetCurrentAlarmsResponse();

            // Asks for the alarms that follow the given alarm id; a null or empty result returns
            // an empty response.
            var alarms = AlarmService.GetAlarmsAfterCurrentAlarm(alarmId.Value);
            if (alarms == null || alarms.Count == 0)
            {
                return response;
            }
            try
            {
                // Alarms that cannot be converted are dropped. If none remain, the empty response
                // is returned.
                var alarmList = alarms.Convert(TryConvertToAlarmInformation).Where(a => a != null).ToArray();
                if (!alarmList.Any())
                {
                    return response;
                }
                response = new CameraStation.GetCurrentAlarmsResponse(alarmList);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw CameraStationFaultException.InternalDeviceError("Alarm contains faulty data");
            }
            return response;
        }

        /// <summary>
        /// Lists alarms in a time range built from AlarmStartTime and AlarmStopTime filter entries,
        /// or all alarms without a filter. The converted list is then paged.
        /// </summary>
        public virtual CameraStation.AlarmInformationList ListAlarms(CameraStation.Filter Filter, int Skip, int Take)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationEventManagementEnabled, nameof(ListAlarms));

            var list = new CameraStation.AlarmInformationList();
            IReadOnlyList<AlarmEntity> alarmVOs;

            if (Filter?.IncludeFunctions == null)
            {
                // Without filter entries the range runs from DateTime.MinValue to
                // DateTime.MaxValue, so every stored alarm is included.
                alarmVOs = AlarmService.GetAlarms(DateTime.MinValue, DateTime.MaxValue);
            }
            else
            {
                try
                {
                    // A bad operand or an unparsable time inside GetTime surfaces as
                    // InternalDeviceError.
                    var startStopTime = GetTime(Filter);
                    alarmVOs = AlarmService.GetAlarms(startStopTime.Start, startStopTime.Stop);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    throw CameraStationFaultException.InternalDeviceError(e.Message);
                }
            }

            // With no alarms only Total is set, to 0; Taken, Skipped and AlarmInformation keep
            // their defaults.
            if (alarmVOs.Count == 0)
            {
                list.Total = 0;
                return list;
            }

            IList<CameraStation.AlarmInformation> alarms;
            try
            {
                alarms = alarmVOs.Select(TryConvertToAlarmInformation).Where(a => a != null).ToList();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw CameraStationFaultException.InternalDeviceError(e.Message);
            }

            // Total counts only converted alarms, taken before paging.
            var total = alarms.Count;
            // For example, with 10 alarms, Skip 4 and Take 3, four alarms are removed from the
            // front and the rest is cut to three. The result is Total 10, Taken 3, Skipped 4.
            if (Skip > 0)
            {
                for (var index = 0; index < Skip && alarms.Count > 0; index++)
                {
                    alarms.RemoveAt(0);
                }
            }

            if (alarms.Count > Take)
            {
                for (var index = alarms.Count - 1; index >= Take; index--)
                {
                    alarms.RemoveAt(index);
                }
            }

            list.AlarmInformation = alarms.ToArray();
            list.Total = total;
            list.Taken = list.AlarmInformation.Length;
            // Skipped is capped at the total, so Skip 15 over 10 alarms reports 10.
            list.Skipped = Skip >= 0 ? Math.Min(Skip, total) : 0;

            return list;
        }

        /// <summary>
        /// Acknowledges all tokens in one service call; a badly formed token fails the request
        /// before any alarm is acknowledged.
        /// </summary>
        public virtual CameraStation.AcknowledgeAlarmResponse AcknowledgeAlarm(CameraStation.AcknowledgeAlarmRequest request)
        {
            FeatureToggleHelper.ThrowIfFeatureToggled(developmentFeatures.SdkCameraStationEventManagementEnabled, nameof(AcknowledgeAlarm));

            // ToArray parses every token at once, so a format error is raised before the session
            // is looked up.
            var alarmIds = request.AlarmTokens.Select(GetId).ToArray();
            var remoteSession = GetCurrentSessionInfoOrThrow();
            try
            {
                // GetAwaiter().GetResult() rethrows the original exception instead of an
                // AggregateException, and it is reported with its own message.
                AlarmService.AcknowledgeAlarmsAsync(remoteSession, alarmIds).GetAwaiter().GetResult();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw CameraStationFaultException.InternalDeviceError(e.Message);
            }
            return new CameraStation.AcknowledgeAlarmResponse();
        }

        /// <summary>
        /// Converts one alarm, or logs a warning and returns null when the type is unknown or
        /// conversion fails for any other non-fatal reason.
        /// </summary>
        [CanBeNull]
        internal static CameraStation.AlarmInformation TryConvertToAlarmInformation(AlarmEntity alarm)
        {
            try
            {
                // GetAlarmKeyValue sets type, key and value; the shared fields such as id, time
                // and title are filled in afterwards.
                var alarmInformation = GetAlarmKeyValue(alarm);
                alarmInformation.Acknowledged = alarm.Acknowledged;
                alarmInformation.EventToken = alarm.Id.ToString(CultureInfo.InvariantCulture);
                alarmInformation.Time = alarm.Timestamp;
                alarmInformation.Title = alarm.Title;
                return alarmInformation;
            }
            catch (InternalException e)
            {
                LogConversionErrorMessage(alarm, e);
                return null;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                LogConversionErrorMessage(alarm, e);
                return null;
            }
        }

        /// <summary>
        /// Maps the server alarm type to the contract type and picks the log parameter that holds
        /// the reported value. An unknown type throws InternalException, which
        /// TryConvertToAlarmInformation turns into null.
        /// </summary>
        internal static CameraStation.AlarmInformation GetAlarmKeyValue(AlarmEntity alarm)
        {
            var alarmInformation = new CameraStation.AlarmInformation();
            switch(alarm.AlarmType)
            {
                case AlarmType.None:
                    alarmInformation.Type = CameraStation.AlarmType.None;
                    break;
                case AlarmType.DeviceStatus:
                    alarmInformation.Type = CameraStation.AlarmType.DeviceStatus;

                    // For device-status alarms only tampering and network-device-fault triggers
                    // set Key and Value; other triggers leave both unset.
                    switch (alarm.TriggerType) {
                        case TriggerType.CameraTamperingDetected:
                            alarmInformation.Key = CameraStation.AlarmKey.CameraId;
                            alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter7);
                            break;
                        case TriggerType.TelvonexNetworkDeviceFault:
                            alarmInformation.Key = CameraStation.AlarmKey.Name;
                            alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter0);
                            break;
                        default:
                            break;
                    }
                    break;
                case AlarmType.MaintenanceWarning:
                    // Maintenance warnings are reported as the generic Message type but use the
                    // same trigger-based key choice as device-status alarms.
                    alarmInformation.Type = CameraStation.AlarmType.Message;

                    switch (alarm.TriggerType)
                    {
                        case TriggerType.CameraTamperingDetected:
                            alarmInformation.Key = CameraStation.AlarmKey.CameraId;
                            alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter7);
                            break;
                        case TriggerType.TelvonexNetworkDeviceFault:
                            alarmInformation.Key = CameraStation.AlarmKey.Name;
                            alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter0);
                            break;
                        default:
                            break;
                    }
                    break;
                case AlarmType.WatchedCameraRecording:
                    alarmInformation.Type = CameraStation.AlarmType.WatchRecording;
                    alarmInformation.Key = CameraStation.AlarmKey.Name;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter0);
                    break;
                case AlarmType.DatabaseJobStatus:
                    alarmInformation.Type = CameraStation.AlarmType.DatabaseJobStatus;
                    alarmInformation.Key = CameraStation.AlarmKey.ExceptionMessage;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter20);
                    break;
                case AlarmType.ConnectToFirewall:
                    alarmInformation.Type = CameraStation.AlarmType.WindowsFirewall;
                    alarmInformation.Key = CameraStation.AlarmKey.WindowsFirewall;
                    // The firewall alarm carries a fixed text instead of a logged value.
                    alarmInformation.Value = "Windows firewall is on.";
                    break;
                case AlarmType.LicenseGuard:
                    alarmInformation.Type = CameraStation.AlarmType.LicenseGuard;
                    alarmInformation.Key = CameraStation.AlarmKey.ExceptionMessage;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter20);
                    break;
                case AlarmType.LicenseSurveillanceGuard:
                    alarmInformation.Type = CameraStation.AlarmType.LicenseSurveillanceGuard;
                    alarmInformation.Key = CameraStation.AlarmKey.UdiString;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter29);
                    break;

                case AlarmType.StorageStatus:
                    alarmInformation.Type = CameraStation.AlarmType.Storage;
                    alarmInformation.Key = CameraStation.AlarmKey.StorageMessage;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter19);
                    break;
                // Both generic and firmware incompatibility map to the same contract type and read
                // the same parameter.
                case AlarmType.Incompatible:
                case AlarmType.IncompatibleFirmware:
                    alarmInformation.Type = CameraStation.AlarmType.Incompatible;
                    alarmInformation.Key = CameraStation.AlarmKey.Message;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter4);
                    break;
                case AlarmType.IncompatibleDevice:
                    alarmInformation.Type = CameraStation.AlarmType.IncompatibleDevice;
                    alarmInformation.Key = CameraStation.AlarmKey.Message;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter4);
                    break;
                case AlarmType.ServerError:
                    alarmInformation.Type = CameraStation.AlarmType.ServerError;
                    alarmInformation.Key = CameraStation.AlarmKey.ExceptionMessage;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter20);
                    break;
                case AlarmType.Tampering:
                    alarmInformation.Type = CameraStation.AlarmType.CameraTampering;
                    alarmInformation.Key = CameraStation.AlarmKey.ExtendedMessage;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter34);
                    break;
                case AlarmType.LiveViewStatus:
                    // Live-view status alarms are reported as extended camera tampering and read
                    // the same parameter as tampering alarms.
                    alarmInformation.Type = CameraStation.AlarmType.CameraTamperingExtended;
                    alarmInformation.Key = CameraStation.AlarmKey.ExtendedMessage;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter34);
                    break;
                case AlarmType.VmdWarning:
                    alarmInformation.Type = CameraStation.AlarmType.VmdWarning;
                    alarmInformation.Key = CameraStation.AlarmKey.Name;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter0);
                    break;
                case AlarmType.TelvonexStorageFault:
                    alarmInformation.Type = CameraStation.AlarmType.TelvonexStorageFault;
                    alarmInformation.Key = CameraStation.AlarmKey.Name;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter0);
                    break;
                case AlarmType.Fault:
                    alarmInformation.Type = CameraStation.AlarmType.Fault;
                    alarmInformation.Key = CameraStation.AlarmKey.FaultMessage;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter10);
                    break;
                case AlarmType.SystemFault:
                    alarmInformation.Type = CameraStation.AlarmType.SystemFault;
                    alarmInformation.Key = CameraStation.AlarmKey.FaultMessage;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter10);
                    break;
                case AlarmType.LegacyRuleAlarm:
                    alarmInformation.Type = CameraStation.AlarmType.LegacyRule;
                    alarmInformation.Key = CameraStation.AlarmKey.Name;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter0);
                    break;
                case AlarmType.RuleAlarm:
                    alarmInformation.Type = CameraStation.AlarmType.Rule;
                    alarmInformation.Key = CameraStation.AlarmKey.Name;
                    alarmInformation.Value = GetKeyValue(alarm, LogKey.Parameter0);
                    break;
                default:
                    throw new InternalException("AlarmType has unknown value.");
            }
            return alarmInformation;
        }

        /// <summary>
        /// Parses one event token; a non-numeric token raises InvalidEventToken.
        /// </summary>
        private static int GetId(string token)
        {
            var id = token.TryParseInt();
            if (id != null)
            {
                return id.Value;
            }

            throw CameraStationFaultException.InvalidEventToken("An EventToken had wrong format.");
        }

        /// <summary>
        /// Returns the first non-empty value logged under the key, or "-" when there is none or the
        /// alarm has no log values.
        /// </summary>
        private static string GetKeyValue(AlarmEntity alarm, LogKey key)
        {
            if (alarm == null || alarm.LogValues == null)
            {
                return "-";
            }
            foreach (var logValue in alarm.LogValues)
            {
                if (key == logValue.Key && !string.IsNullOrEmpty(logValue.Value))
                {
                    return logValue.Value;
                }
            }
            return "-";
        }

        /// <summary>
        /// Builds the time window. A bound that is not given stays open at DateTime.MinValue or
        /// DateTime.MaxValue, and if an operand repeats, the last value wins.
        /// </summary>
        private static StartStopTime GetTime(CameraStation.Filter filter)
        {
            // An empty IncludeFunctions array is rejected. A null array does not reach this
            // method, because ListAlarms only calls it when IncludeFunctions is set.
            if (filter.IncludeFunctions.Length == 0)
            {
                throw CameraStationFaultException.InvalidFilterOperand("Filter contain no IncludeFunctions.");
            }

            var start = DateTime.MinValue;
            var stop = DateTime.MaxValue;

            foreach (var function in filter.IncludeFunctions)
            {
                switch (function.Operand)
                {
                    case CameraStation.FilterOperand.AlarmStartTime:
                        // Times are parsed with the invariant culture; DateTime.Parse throws
                        // FormatException on bad text, which ListAlarms reports as
                        // InternalDeviceError.
                        start = DateTime.Parse(function.Value, CultureInfo.InvariantCulture);
                        break;
                    case CameraStation.FilterOperand.AlarmStopTime:
                        stop = DateTime.Parse(function.Value, CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw
                            CameraStationFaultException.InvalidFilterOperand(
                                "Filter contain a not configured operand.");
                }
            }

            return new StartStopTime
            {
                Start = start,
                Stop = stop
            };
        }

        /// <summary>
        /// A plain pair of bounds returned by GetTime and passed to the alarm service.
        /// </summary>
        internal class StartStopTime
        {
            public DateTime Start { get; set; }

            public DateTime Stop { get; set; }
        }

        /// <summary>
        /// Logs the alarm id, type and error message so that an alarm skipped during conversion can
        /// still be traced.
        /// </summary>
        private static void LogConversionErrorMessage(AlarmEntity alarm, Exception e)
        {
            Log.Warn(
                $"Could not convert AlarmVO with Id {alarm.Id} and type: {alarm.AlarmType} "
                + $"to AlarmInformation. Message: {e.Message} ");
        }
    }
}
