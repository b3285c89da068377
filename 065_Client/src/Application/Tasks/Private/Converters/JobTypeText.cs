/*
 * Maps a job type to its localized display name, in title-style or normal capitalization as the
 * caller asks. GetText is a single switch with one case per supported type, and each case chooses
 * between a pair of resource strings. Any unlisted type throws ArgumentException.
 */
using System;
using Client.Properties;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.Converters
{
    internal class JobTypeText
    {
        /// <summary>
        /// When useTitleStyleCapitalization is true, the _Title resource is chosen; otherwise the
        /// plain one is. For example, Restart with true returns
        /// TypeToDescriptiveTextConverter_Restart_Title.
        /// </summary>
        internal static string GetText(KnownJobType type, bool useTitleStyleCapitalization)
        {
            // The cases cover the same 24 job types as the JobResultSummary table. A new
            // KnownJobType needs an entry in both places, or each will throw for it.
            switch (type)
            {
                // SystemReport is listed first, but case order has no effect because each case
                // returns at once.
                case KnownJobType.SystemReport:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_SystemReport_Title : Resources.TypeToDescriptiveTextConverter_SystemReport;
                case KnownJobType.AssignIP:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_AssignIP_Title : Resources.TypeToDescriptiveTextConverter_AssignIP;
                case KnownJobType.ExportFirmware:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_ExportFirmware_Title : Resources.TypeToDescriptiveTextConverter_ExportFirmware;
                case KnownJobType.SetDateTime:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_SetDateTime_Title : Resources.TypeToDescriptiveTextConverter_SetDateTime;
                case KnownJobType.Upgrade:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_Upgrade_Title : Resources.TypeToDescriptiveTextConverter_Upgrade;
                case KnownJobType.Restart:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_Restart_Title : Resources.TypeToDescriptiveTextConverter_Restart;
                case KnownJobType.SetPassword:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_SetPassword_Title : Resources.TypeToDescriptiveTextConverter_SetPassword;
                // The title resource here is spelled Factory_Reset_Title, unlike the plain
                // FactoryReset name. Each reference must match the generated resource property
                // exactly as written.
                case KnownJobType.FactoryReset:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_Factory_Reset_Title : Resources.TypeToDescriptiveTextConverter_FactoryReset;
                case KnownJobType.AddUser:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_AddUser_Title : Resources.TypeToDescriptiveTextConverter_AddUser;
                case KnownJobType.RemoveUser:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_RemoveUser_Title : Resources.TypeToDescriptiveTextConverter_RemoveUser;
                case KnownJobType.AcapInstall:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_AcapInstall_Title : Resources.TypeToDescriptiveTextConverter_AcapInstall;
                case KnownJobType.DeviceConfiguration:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_DeviceConfiguration_Title : Resources.TypeToDescriptiveTextConverter_DeviceConfiguration;
                case KnownJobType.InstallationVerifier:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_InstallationVerifier_Title : Resources.TypeToDescriptiveTextConverter_InstallationVerifier;
                case KnownJobType.InstallCertificates:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_InstallCertificates_Title : Resources.TypeToDescriptiveTextConverter_InstallCertificates;
                case KnownJobType.DeleteCertificates:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_DeleteCertificates_Title : Resources.TypeToDescriptiveTextConverter_DeleteCertificates;
                case KnownJobType.EnableDot1X:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_EnableDot1X_Title : Resources.TypeToDescriptiveTextConverter_EnableDot1X;
                case KnownJobType.DisableDot1X:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_DisableDot1X_Title : Resources.TypeToDescriptiveTextConverter_DisableDot1X;
                case KnownJobType.CollectData:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_CollectData_Title : Resources.TypeToDescriptiveTextConverter_CollectData;
                case KnownJobType.CollectNonIndexedFiles:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_CollectNonIndexedFiles_Title : Resources.TypeToDescriptiveTextConverter_CollectNonIndexedFiles;
                case KnownJobType.RenewCertificates:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_RenewCertificates_Title : Resources.TypeToDescriptiveTextConverter_RenewCertificates;
                case KnownJobType.HttpsEnable:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_HttpsEnable_Title : Resources.TypeToDescriptiveTextConverter_HttpsEnable;
                case KnownJobType.HttpsDisable:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_HttpsDisable_Title : Resources.TypeToDescriptiveTextConverter_HttpsDisable;
                case KnownJobType.ExportRecordings:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_ExportRecordings_Title : Resources.TypeToDescriptiveTextConverter_ExportRecordings;
                // ExportIncidentReport has its own display names here, even though its summary
                // texts in JobResultSummary are shared with ExportRecordings.
                case KnownJobType.ExportIncidentReport:
                    return useTitleStyleCapitalization ? Resources.TypeToDescriptiveTextConverter_ExportIncidentReport_Title : Resources.TypeToDescriptiveTextConverter_ExportIncidentReport;
                // Any value not listed, including an integer cast to KnownJobType outside its
                // named members, throws ArgumentException with parameter name "type", as
                // JobResultSummary does.
                default:
                    throw new ArgumentException("Unsupported job type: " + type, "type");
            }
        }
    }
}
