/*
 * Maps a job type and its overall outcome to a localized summary sentence. ToText builds a static
 * lookup table on first use and then picks the type's text from one of four outcome slots. A type
 * missing from the table, or an outcome other than the four handled, throws ArgumentException.
 * Each table entry is a JobTypeResultTexts holding the four strings, and those strings are checked
 * when the table is built.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Client.Properties;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.Converters
{
    public static class JobResultSummary
    {
        /// <summary>
        /// This is null until the first ToText call. CreateResultTexts then assigns it a dictionary
        /// keyed by job type.
        /// </summary>
        private static Dictionary<KnownJobType, JobTypeResultTexts> resultTexts;
        /// <summary>
        /// For example, ToText(KnownJobType.Upgrade, TaskMainResult.AllFailed) builds the table if
        /// needed, fails the first check, matches the second and returns the Upgrade all-failed
        /// text.
        /// </summary>
        public static string ToText(KnownJobType type, TaskMainResult mainResult)
        {
            if (resultTexts == null)
            {
                CreateResultTexts();
            }
            // Each outcome branch also requires the type to be in the table, so an unknown type
            // falls through every branch to the throw.
            if (mainResult == TaskMainResult.AllSuccessful && resultTexts.ContainsKey(type))
            {
                return resultTexts[type].AllSuccessful;
            }
            // The checks are independent ifs, and only one outcome value can match, so their order
            // does not change the result.
            if (mainResult == TaskMainResult.AllFailed && resultTexts.ContainsKey(type))
            {
                return resultTexts[type].AllFailed;
            }
            if (mainResult == TaskMainResult.SomeSuccessful && resultTexts.ContainsKey(type))
            {
                return resultTexts[type].SomeSuccessful;
            }
            // Canceled reads the AllCanceled slot, which every entry fills.
            if (mainResult == TaskMainResult.Canceled && resultTexts.ContainsKey(type))
            {
                return resultTexts[type].AllCanceled;
            }
            // This is reached for a type missing from the table and also for any outcome other
            // than the four above, although the message names only the type.
            throw new ArgumentException("Unsupported job type: " + type, "type");
        }

        /// <summary>
        /// Fills one entry per supported job type. Each entry takes four texts in constructor
        /// order: all successful, some successful, all failed, canceled.
        /// </summary>
        private static void CreateResultTexts()
        {
            // The field is assigned before the entries are added. If a constructor check below
            // throws, later ToText calls find a non-null, partly filled table and do not rebuild
            // it.
            resultTexts = new Dictionary<KnownJobType, JobTypeResultTexts>();
            // Every type except SystemReport uses the same shared canceled text.
            resultTexts[KnownJobType.AssignIP] = new JobTypeResultTexts(Resources.JobResultSummary_AssignIP_AllSuccessful, Resources.JobResultSummary_AssignIP_SomeSuccessful, Resources.JobResultSummary_AssignIP_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.ExportFirmware] = new JobTypeResultTexts(Resources.JobResultSummary_ExportFirmware_AllSuccessful, Resources.JobResultSummary_ExportFirmware_SomeSuccessful, Resources.JobResultSummary_ExportFirmware_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.Restart] = new JobTypeResultTexts(Resources.JobResultSummary_Restart_AllSuccessful, Resources.JobResultSummary_Restart_SomeSuccessful, Resources.JobResultSummary_Restart_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.SetDateTime] = new JobTypeResultTexts(Resources.JobResultSummary_SetDateTime_AllSuccessful, Resources.JobResultSummary_SetDateTime_SomeSuccessful, Resources.JobResultSummary_SetDateTime_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.SetPassword] = new JobTypeResultTexts(Resources.JobResultSummary_SetPassword_AllSuccessful, Resources.JobResultSummary_SetPassword_SomeSuccessful, Resources.JobResultSummary_SetPassword_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.Upgrade] = new JobTypeResultTexts(Resources.JobResultSummary_Upgrade_AllSuccessful, Resources.JobResultSummary_Upgrade_SomeSuccessful, Resources.JobResultSummary_Upgrade_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.FactoryReset] = new JobTypeResultTexts(Resources.JobResultSummary_FactoryReset_AllSuccessful, Resources.JobResultSummary_FactoryReset_SomeSuccessful, Resources.JobResultSummary_FactoryReset_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.AddUser] = new JobTypeResultTexts(Resources.JobResultSummary_AddUser_AllSuccessful, Resources.JobResultSummary_AddUser_SomeSuccessful, Resources.JobResultSummary_AddUser_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.RemoveUser] = new JobTypeResultTexts(Resources.JobResultSummary_RemoveUser_AllSuccessful, Resources.JobResultSummary_RemoveUser_SomeSuccessful, Resources.JobResultSummary_RemoveUser_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            // SetPassword is assigned a second time with the same arguments. The indexer
            // overwrites the earlier entry, so the table still holds one SetPassword item.
            resultTexts[KnownJobType.SetPassword] = new JobTypeResultTexts(Resources.JobResultSummary_SetPassword_AllSuccessful, Resources.JobResultSummary_SetPassword_SomeSuccessful, Resources.JobResultSummary_SetPassword_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.AcapInstall] = new JobTypeResultTexts(Resources.JobResultSummary_AcapInstall_AllSuccessful, Resources.JobResultSummary_AcapInstall_SomeSuccessful, Resources.JobResultSummary_AcapInstall_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.DeviceConfiguration] = new JobTypeResultTexts(Resources.JobResultSummary_DeviceConfiguration_AllSuccessful, Resources.JobResultSummary_DeviceConfiguration_SomeSuccessful, Resources.JobResultSummary_DeviceConfiguration_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.InstallCertificates] = new JobTypeResultTexts(Resources.JobResultSummary_InstallCertificate_AllSuccessful, Resources.JobResultSummary_InstallCertificate_SomeSuccessful, Resources.JobResultSummary_InstallCertificate_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.DeleteCertificates] = new JobTypeResultTexts(Resources.JobResultSummary_DeleteCertificates_AllSuccessful, Resources.JobResultSummary_DeleteCertificates_SomeSuccessful, Resources.JobResultSummary_DeleteCertificates_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.EnableDot1X] = new JobTypeResultTexts(Resources.JobResultSummary_EnableDot1X_AllSuccessful, Resources.JobResultSummary_EnableDot1X_SomeSuccessful, Resources.JobResultSummary_EnableDot1X_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.DisableDot1X] = new JobTypeResultTexts(Resources.JobResultSummary_DisableDot1X_AllSuccessful, Resources.JobResultSummary_DisableDot1X_SomeSuccessful, Resources.JobResultSummary_DisableDot1X_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.RenewCertificates] = new JobTypeResultTexts(Resources.JobResultSummary_RenewCertificates_AllSuccessful, Resources.JobResultSummary_RenewCertificates_SomeSuccessful, Resources.JobResultSummary_RenewCertificates_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            // InstallationVerifier has no partial-success text, so SomeSuccessful and AllFailed
            // both return its Failed string.
            resultTexts[KnownJobType.InstallationVerifier] = new JobTypeResultTexts(Resources.JobResultSummary_InstallationVerifier_Successful, Resources.JobResultSummary_InstallationVerifier_Failed, Resources.JobResultSummary_InstallationVerifier_Failed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.CollectData] = new JobTypeResultTexts(Resources.JobResultSummary_CollectData_AllSuccessful, Resources.JobResultSummary_CollectData_SomeSuccessful, Resources.JobResultSummary_CollectData_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.CollectNonIndexedFiles] = new JobTypeResultTexts(Resources.JobResultSummary_CollectNonIndexedFiles_AllSuccessful, Resources.JobResultSummary_CollectNonIndexedFiles_SomeSuccessful, Resources.JobResultSummary_CollectNonIndexedFiles_AllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.HttpsEnable] = new JobTypeResultTexts(Resources.JobResultSummary_HttpsEnableAllSuccessful, Resources.JobResultSummary_HttpsEnableSomeSuccessful, Resources.JobResultSummary_HttpsEnableAllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            resultTexts[KnownJobType.HttpsDisable] = new JobTypeResultTexts(Resources.JobResultSummary_HttpsDisableAllSuccessful, Resources.JobResultSummary_HttpsDisableSomeSuccessful, Resources.JobResultSummary_HttpsDisableAllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            // ExportRecordings draws its texts from the manual export recordings resources.
            resultTexts[KnownJobType.ExportRecordings] = new JobTypeResultTexts(Resources.JobResultSummary_ManualExportRecordingsAllSuccessful, Resources.JobResultSummary_ManualExportRecordingsSomeSuccessful, Resources.JobResultSummary_ManualExportRecordingsAllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
            // SystemReport also returns its Failed text for partial success, and it is the only
            // type with its own canceled text.
            resultTexts[KnownJobType.SystemReport] = new JobTypeResultTexts(Resources.JobResultSummary_SystemReport_Successful, Resources.JobResultSummary_SystemReport_Failed, Resources.JobResultSummary_SystemReport_Failed, Resources.JobResultSummary_SystemReport_Cancelled);
            // ExportIncidentReport reuses the four ExportRecordings texts, so both types produce
            // identical summaries.
            resultTexts[KnownJobType.ExportIncidentReport] = new JobTypeResultTexts(Resources.JobResultSummary_ManualExportRecordingsAllSuccessful, Resources.JobResultSummary_ManualExportRecordingsSomeSuccessful, Resources.JobResultSummary_ManualExportRecordingsAllFailed, Resources.JobResultSummary_Task_Successfully_Canceled);
        }

        /// <summary>
        /// Holds the four outcome texts for one job type. The properties are set only in the
        /// constructor.
        /// </summary>
        private class JobTypeResultTexts
        {
            /// <summary>
            /// These checks run once per entry while CreateResultTexts builds the table, not on
            /// each ToText call.
            /// </summary>
            public JobTypeResultTexts(string allSuccessful, string someSuccessful, string allFailed, string allCanceled)
            {
                Parameter.RequiresNotNullOrWhiteSpace(allSuccessful);
                Parameter.RequiresNotNullOrWhiteSpace(someSuccessful);
                Parameter.RequiresNotNullOrWhiteSpace(allFailed);
                Parameter.RequiresNotNullOrWhiteSpace(allCanceled);
                AllSuccessful = allSuccessful;
                SomeSuccessful = someSuccessful;
                AllFailed = allFailed;
                AllCanceled = allCanceled;
            }
            public string AllCanceled { get; private set; }
            public string AllSuccessful { get; private set; }
            public string SomeSuccessful { get; private set; }
            public string AllFailed { get; private set; }
        }
    }
}
