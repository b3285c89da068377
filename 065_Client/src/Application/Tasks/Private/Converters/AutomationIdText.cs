/*
 * Maps each job type to the fixed automation id string given to its task progress dialog;
 * TaskProgressDialogViewModel.AutomationId reads it through the current task's JobType. The lookup
 * is a plain switch, and any type without a case raises ArgumentException rather than falling back
 * to a generic id.
 */
using System;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.Converters
{
    class AutomationIdText
    {
        #region INTERNAL STATIC METHODS

        /// <summary> Gets a job type specific automation id for the task progress dialogs</summary>
        internal static string GetAutomationId(KnownJobType type)
        {
            // Adding a KnownJobType value needs a case here, or the progress dialog's AutomationId
            // getter throws for jobs of that type.
            switch (type)
            {
                case KnownJobType.SystemReport:
                    return "system_report_status_dialog";
                
                case KnownJobType.AssignIp:
                    return "assign_ip_status_dialog";
                
                case KnownJobType.SetDateTimeSettings:
                    return "set_date_time_settings_status_dialog";
                
                case KnownJobType.ExportFirmware:
                    return "export_firmware_status_dialog";

                case KnownJobType.Upgrade:
                    return "upgrade_status_dialog";
                
                case KnownJobType.Restart:
                    return "restart_status_dialog";
                
                case KnownJobType.SetDeviceUserPassword:
                    return "set_device_user_password_status_dialog";
                
                case KnownJobType.FactoryReset:
                    return "factory_reset_status_dialog";

                case KnownJobType.AddDeviceUser:
                    return "add_device_user_status_dialog";

                case KnownJobType.RemoveDeviceUser:
                    return "remove_device_user_status_dialog";

                case KnownJobType.AcapInstall:
                    return "acap_install_status_dialog";
                
                case KnownJobType.DeviceConfiguration:
                    return "device_configuration_status_dialog";

                // These last three ids end in "_dialog" without the "_status" part the others
                // carry, so an id cannot be derived from the job type name by a single pattern.
                case KnownJobType.CollectData:
                    return "collect_data_dialog";

                case KnownJobType.ExportRecordings:
                    return "export_recordings_dialog";

                case KnownJobType.ExportIncidentReport:
                    return "export_incident_report_dialog";

                // The job type's name is put in the message and "type" is given as the parameter
                // name.
                default:
                    throw new ArgumentException("Unsupported job type: " + type, "type");
            }
        }

        #endregion
    }
}
