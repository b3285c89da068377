/*
 * Turns a detailed child job result code and its parameter dictionary into user-facing text,
 * either as separate lines or as one newline-joined string. ToTextList picks one of three paths. A
 * failed maintenance operation builds one line for each failed configuration category present in
 * the parameters. The two preset information collector codes pass a message parameter through
 * unchanged. Every other code is looked up in a static table of resource strings that is built on
 * first use and then shared by all later calls, and a code missing from that table causes an
 * exception to be thrown.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using CA.Core.Properties;
using Client.Properties;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.Converters
{
    /// <summary>
    /// Stateless apart from the lazily built lookup table, so callers use it through the two public
    /// static methods and never create an instance.
    /// </summary>
    public static class JobResultDetails
    {
        /// <summary>
        /// Stays null until the first ToTextList call fills it through CreateResultTexts, and is
        /// then reused for the rest of the process. A code with no key here reaches the throw in
        /// ToTextList's default branch. A code whose value is string.Empty still counts as
        /// supported and yields an empty line.
        /// </summary>
        private static Dictionary<DetailedChildJobResult, string> resultTexts;

        /// <summary>
        /// Returns one or more text lines for the code. The parameter dictionary is read only on
        /// the two special paths, but it is checked for null on every call, so even table-driven
        /// codes need a non-null dictionary. ToText goes through this method, so every caller gets
        /// the same lazy initialisation and error behaviour.
        /// </summary>
        public static IEnumerable<string> ToTextList(DetailedChildJobResult code,
                                                     IDictionary<ChildJobResultParameterType, string> jobResultParameters)
        {
            Parameter.RequiresNotNull(jobResultParameters);

            // The table is built here on demand instead of in a static initialiser. Any code path
            // that reads resultTexts must go through this check first, or it would meet a null
            // field.
            if (resultTexts == null)
            {
                CreateResultTexts();
            }

            // The explicit cases are tested before the table lookup, so they take precedence.
            // PresetInformationCollectorFailure also has an empty-text entry in the table, but
            // that entry is never used by this method because its case returns first.
            switch (code)
            {
                // Maintenance failures are described by the parameters the job supplied, not by a
                // fixed resource string. The result can therefore hold several lines, one for each
                // failed category.
                case DetailedChildJobResult.MaintenanceOperationFailed:
                    return CreateFailedConfigurationItemsText(jobResultParameters);

                // Both collector outcomes carry their own message in the parameters, and it is
                // shown as is. The method requires that parameter to exist, because
                // CreateCollectNonIndexedFilesResultText reads it through the dictionary indexer.
                case DetailedChildJobResult.PresetInformationCollectorFailure:
                case DetailedChildJobResult.PresetInformationCollectorUnknownPreset:
                    return CreateCollectNonIndexedFilesResultText(jobResultParameters);

                // Every code not handled above must be a key in resultTexts. A new enum value with
                // no table entry throws here instead of producing a blank message.
                default:
                    string resultText;
                    if (!resultTexts.TryGetValue(code, out resultText))
                    {
                        // The exception comes from Asserter.FailException and is thrown here, so
                        // ToTextList never returns normally for an unsupported code. The code is
                        // passed as the format argument so the message names it.
                        throw Asserter.FailException("Unsupported result code: {0}", code);
                    }

                    // Always a one-element array, even when the looked-up text is empty. For
                    // example, Canceled maps to string.Empty and gives one blank line, not an
                    // empty sequence.
                    return new[] {resultText};
            };
        }

        /// <summary>
        /// Convenience form for callers that need one string. It inherits all of ToTextList's
        /// preconditions and exceptions, including the throw for unsupported codes and the null
        /// check on the parameters.
        /// </summary>
        public static string ToText(DetailedChildJobResult code, IDictionary<ChildJobResultParameterType, string> jobResultParameters)
        {
            // Lines are separated by the platform newline with none added at the end. A
            // single-line result comes back unchanged, so a code mapped to string.Empty gives an
            // empty string. Two maintenance failure lines come back as first line, newline, second
            // line.
            return string.Join(System.Environment.NewLine, ToTextList(code, jobResultParameters));
        }

        /// <summary>
        /// Checks five optional parameter keys in a fixed order: parameters, action rules, stream
        /// profiles, VMD windows, privacy masks. Each key that is present adds one formatted line,
        /// so the output order follows this code and not the dictionary's enumeration order. A
        /// present key whose value is empty still adds its line, with an empty text passed to
        /// FormatUI.
        /// </summary>
        private static IEnumerable<string> CreateFailedConfigurationItemsText(
            IDictionary<ChildJobResultParameterType, string> jobResultParameters)
        {
            // A List is used because the number of lines depends on how many keys are present. It
            // can range from zero before the fallback, and one after it, up to five.
            var result = new List<string>();

            string failedItems;
            // TryGetValue makes each category optional, so a missing key is skipped without an
            // exception. The found text is passed to the category's resource format string through
            // FormatUI.
            if (jobResultParameters.TryGetValue(
                    ChildJobResultParameterType.FailedConfigurationItems_FailedParameterItemsText,
                    out failedItems))
            {
                result.Add(Resources.JobResultDetails_FailedParametersDescription.FormatUI(failedItems));
            }

            // Same pattern as the parameter items. If only action rules and privacy masks failed,
            // the result holds exactly two lines: the action rule description first, then the
            // privacy mask description.
            string failedActionRules;
            if (jobResultParameters.TryGetValue(
                    ChildJobResultParameterType.FailedConfigurationItems_FailedActionRuleItemsText,
                    out failedActionRules))
            {
                result.Add(Resources.JobResultDetails_FailedActionRulesDescription.FormatUI(failedActionRules));
            }

            // Stream profile failures go in the third position of the output, after parameters and
            // action rules, whatever order the caller filled the dictionary in.
            string failedStreamProfiles;
            if (jobResultParameters.TryGetValue(
                    ChildJobResultParameterType.FailedConfigurationItems_FailedStreamProfileItemsText,
                    out failedStreamProfiles))
            {
                result.Add(Resources.JobResultDetails_FailedStreamProfilesDescription.FormatUI(failedStreamProfiles));
            }

            // VMD window failures add the fourth possible line. Its text comes only from the
            // FailedVmdWindowItemsText parameter value.
            string failedVmdWindows;
            if (jobResultParameters.TryGetValue(
                    ChildJobResultParameterType.FailedConfigurationItems_FailedVmdWindowItemsText,
                    out failedVmdWindows))
            {
                result.Add(Resources.JobResultDetails_FailedVmdWindowsDescription.FormatUI(failedVmdWindows));
            }

            // Privacy mask failures are checked last, so when present their line is always the
            // final entry before the fallback check.
            string failedPrivacyMasks;
            if (jobResultParameters.TryGetValue(
                    ChildJobResultParameterType.FailedConfigurationItems_FailedPrivacyMaskItemsText,
                    out failedPrivacyMasks))
            {
                result.Add(Resources.JobResultDetails_FailedPrivacyMasksDescription.FormatUI(failedPrivacyMasks));
            }

            // Keeps the result from ever being empty. With none of the five keys present, the
            // caller still gets one generic device configuration error line instead of nothing.
            if (!result.Any())
            {
                // The fallback is a plain resource string with no formatting. In that case no
                // parameter text appears in the output at all.
                result.Add(Resources.JobResultCode_DeviceConfigurationError);
            }

            // Returned as IEnumerable so it fits ToTextList's signature. The list is freshly built
            // on each call, and callers may enumerate it more than once.
            return result;
        }

        /// <summary>
        /// Unlike the maintenance path, this path has no fallback. It reads a single required
        /// message parameter and wraps it in a one-element array, so ToText returns that message
        /// exactly.
        /// </summary>
        private static string[] CreateCollectNonIndexedFilesResultText(
            IDictionary<ChildJobResultParameterType, string> jobResultParameters)
        {
            // The IDictionary indexer throws KeyNotFoundException when the key is absent, so
            // callers must always supply the message parameter for both collector codes. A present
            // but empty message gives one empty line.
            return new[] {
                jobResultParameters[ChildJobResultParameterType.CollectSystemReportNonIndexedFilesResult_Message]
            };
        }

        /// <summary>
        /// Builds the full code-to-text table in one assignment, so after this method returns
        /// resultTexts is either still null or fully populated. ToTextList calls it only while the
        /// field is null.
        /// </summary>
        private static void CreateResultTexts()
        {
            // Indexer-style initializer entries are assigned in the order written, so a key that
            // appears more than once keeps its last value instead of throwing as Add would. Codes
            // mapped to string.Empty are supported but produce blank text. Codes mapped to a
            // resource show that localized message, and several codes share a message, such as the
            // device communication and incorrect password texts. A new code needs an entry here
            // unless ToTextList's switch handles it.
            resultTexts = new Dictionary<DetailedChildJobResult, string>
            {
                [DetailedChildJobResult.AssignIPNoDeviceFound] = string.Empty,
                [DetailedChildJobResult.AssignIPNoDeviceWithThatMacAddress] = string.Empty,
                [DetailedChildJobResult.UpdateIPAddressRangeLengthExceeded] = string.Empty,
                [DetailedChildJobResult.AssignIPDeviceIsNotInTheSameNetworkAsTheClient] = string.Empty,
                [DetailedChildJobResult.DeleteDeviceDeleteLocalDataImpossible] = string.Empty,
                [DetailedChildJobResult.ImportJobErrorConnectingToDevice] = string.Empty,
                [DetailedChildJobResult.UnknownDeviceType] = string.Empty,
                [DetailedChildJobResult.ImportConfigurationFailed] = string.Empty,
                [DetailedChildJobResult.IpAddressChangedAndCertificatesDeleted] = string.Empty,
                [DetailedChildJobResult.NotRunningAsAdmin] = string.Empty,
                [DetailedChildJobResult.Canceled] = string.Empty,
                [DetailedChildJobResult.TimeSyncJobCouldNotConnectToDevice] = string.Empty,
                [DetailedChildJobResult.JobContentError] = string.Empty,
                [DetailedChildJobResult.ImportUnrecognizedImageFileError] = string.Empty,
                [DetailedChildJobResult.ImportConfigurationPresetUnrecognizedError] = string.Empty,
                [DetailedChildJobResult.SetConfigurationIncompatibleConfigurationValueError] = string.Empty,
                [DetailedChildJobResult.SetConfigurationParameterExecutionError] = string.Empty,

                [DetailedChildJobResult.CollectSystemReportServerError] = string.Empty,
                [DetailedChildJobResult.CollectSystemReportDirectoryAccessError] = string.Empty,
                [DetailedChildJobResult.RecordingManagementJobNoRecordingPath] = string.Empty,
                [DetailedChildJobResult.RecordingManagementJobRecordingPathNotAvailable] = string.Empty,
                [DetailedChildJobResult.RecordingManagementJobGeneralFailure] = string.Empty,
                [DetailedChildJobResult.ImportConfigurationIncompatibleFirmwareError] = string.Empty,
                [DetailedChildJobResult.TimeSyncJobFailed] = string.Empty,

                [DetailedChildJobResult.ExportFirmwareServerError] = Resources.JobResultCode_ExportFirmwareServerError,
                [DetailedChildJobResult.ExportFirmwareClientFileAccessError] = Resources.JobResultCode_ExportFirmwareClientFileAccessError,
                [DetailedChildJobResult.DownloadFirmwareError] = Resources.JobResultCode_DownloadFirmwareError,
                [DetailedChildJobResult.ImportUnrecognizedFirmwareFileError] = Resources.JobResultCode_ImportUnrecognizedFirmwareFileError,
                [DetailedChildJobResult.ImportJobCouldNotAccessFirmwareFileInClientError] = Resources.JobResultCode_ImportJobCouldNotAccessFirmwareFileInClient,
                [DetailedChildJobResult.RemoveDeviceUserException] = Resources.JobResultCode_RemoveDeviceUserError,
                [DetailedChildJobResult.SetPasswordOrSetUser_DeviceHttpCommunicationError] = Resources.JobResultDetails_DeviceCommunicationError,
                [DetailedChildJobResult.SetPasswordOrSetUser_IncorrectPasswordInDevice] = Resources.JobResultDetails_IncorrectPassword,
                [DetailedChildJobResult.SetPasswordOrSetUser_GeneralFailure] = Resources.JobResultDetails_UnexpectedError,
                [DetailedChildJobResult.SetDevicePasswordHttpCommunicationError] = Resources.JobResultDetails_DeviceCommunicationError,
                [DetailedChildJobResult.SetDevicePasswordIncorrectPasswordInDevice] = Resources.JobResultDetails_IncorrectPassword,
                [DetailedChildJobResult.SetDevicePasswordFailure] = Resources.JobResultDetails_UnexpectedError,
                [DetailedChildJobResult.CollectSystemReportFailed] = Resources.JobResultCode_SystemReportError,
                [DetailedChildJobResult.SetDevicePasswordException] = Resources.JobResultCode_SetDevicePasswordError,
                [DetailedChildJobResult.SetDeviceUserException] = Resources.JobResultCode_SetDeviceUserError,
                [DetailedChildJobResult.SetUserPasswordException] = Resources.JobResultCode_SetDeviceUserPasswordError,
                [DetailedChildJobResult.SetDateTimeException] = Resources.JobResultCode_SetDateTimeError,
                [DetailedChildJobResult.UpgradeDeviceFirmwareMethodThrowAnException] = Resources.JobResultCode_UpgradeDeviceError,
                [DetailedChildJobResult.FirmwareUpgradeJob_ImportFailed] = Resources.JobResultCode_UpgradeDeviceImportError,
                [DetailedChildJobResult.FirmwareUpgradeJob_DownloadFailed] = Resources.JobResultCode_UpgradeDeviceDownloadError,
                [DetailedChildJobResult.UpgradeDeviceFirmwareHttpCommunicationError] = Resources.JobResultDetails_DeviceCommunicationError,
                [DetailedChildJobResult.UpgradeDeviceFirmwareFileReadError] = Resources.JobResultCode_UpgradeDeviceFileReadError,
                [DetailedChildJobResult.UpgradeDeviceFirmwareIncorrectPasswordInDevice] = Resources.JobResultDetails_IncorrectPassword,
                [DetailedChildJobResult.AssignIPRediscoveryFailed] = Resources.JobResultCode_AssignIPRediscoveryFailed,
                [DetailedChildJobResult.AssignIPJobAssignException] = Resources.JobResultCode_AssignIPError,
                [DetailedChildJobResult.CertificateInstallCertificateIsAlreadyInstalled] = Resources.JobResultCode_CertificateInstallAlreadyLoaded,
                [DetailedChildJobResult.CertificateInstallFailed] = Resources.JobResultCode_CertificateInstallFailed,
                [DetailedChildJobResult.CertificateInstallWrongPassword] = Resources.JobResultCode_CertificateInstallWrongPassword,
                [DetailedChildJobResult.CertificateInstallDeviceFirmwareDoesntSupport] = Resources.JobResultCode_CertificateInstallIncompatibleFirmware,
                [DetailedChildJobResult.CertificateInstallFailureCommunicatingWithDevice] = Resources.JobResultCode_CertificateInstallCommunicationError,
                [DetailedChildJobResult.CertificateInstallClientCertificateAlreadyInstalled] = Resources.JobResultCode_CertificateInstallationClientCertificateAlreadyInstalled,
                [DetailedChildJobResult.CertificateInstallServerCertificateAlreadyInstalled] = Resources.JobResultCode_CertificateInstallationServerCertificateAlreadyInstalled,
                [DetailedChildJobResult.CertificateInstallFailedNotUniqueSerialNumber] = Resources.JobResultCode_CertificateInstallFailedNotUniqueSerialNumber,
                [DetailedChildJobResult.DeleteCertificatesDeviceFailed] = Resources.JobResultCode_DeleteCertificatesFailed,
                [DetailedChildJobResult.DeleteCertificatesDeviceDoesNotSupport] = Resources.JobResultCode_DeleteCertificatesIncompatibleFirmware,
                [DetailedChildJobResult.DeleteCertificatesDeviceKeystoreUsed] = Resources.JobResultCode_DeleteCertificatesInUse,
                [DetailedChildJobResult.EnableDot1XFailure] = Resources.JobResultCode_EnableDot1X_Failed,
                [DetailedChildJobResult.EnableDot1XNoCsCertificateInstalled] = Resources.JobResultCode_EnableDot1X_NoCSCertificateInstalled,
                [DetailedChildJobResult.EnableDot1XSeveralCsCertificateInstalled] = Resources.JobResultCode_EnableDot1X_SeveralCSCertificatesInstalled,
                [DetailedChildJobResult.EnableDot1XCaCertificatesMissing] = Resources.JobResultCode_EnableDot1X_CACertificateMissing,
                [DetailedChildJobResult.EnableDot1XDeviceFirmwareDoesNotSupport] = Resources.JobResultCode_EnableDot1X_IncompatibleFirmare,
                [DetailedChildJobResult.EnableDot1XCaCertificateBeforeValidityPeriod] = Resources.JobResultCode_EnableDot1X_CACertificateBeforeValidityPeriod,
                [DetailedChildJobResult.EnableDot1XCaCertificateExpired] = Resources.JobResultCode_EnableDot1X_CACertificateExpired,
                [DetailedChildJobResult.DisableDot1XFailure] = Resources.JobResultCode_DisableDot1X_Failed,
                [DetailedChildJobResult.DisableDot1XDeviceFirmwareDoesNotSupport] = Resources.JobResultCode_DisableDot1X_IncompatibleFirmware,
                [DetailedChildJobResult.RenewCertificatesDeviceOk] = Resources.JobResultCode_RenewCertificatesDeviceOk,
                [DetailedChildJobResult.RenewCertificatesDeviceCancelled] = Resources.JobResultCode_RenewCertificatesDeviceCanceled,
                [DetailedChildJobResult.RenewCertificatesDeviceCommunicationError] = Resources.JobResultCode_RenewCertificatesDeviceCommunicationError,
                [DetailedChildJobResult.RenewCertificatesDeviceFailed] = Resources.JobResultCode_RenewCertificatesDeviceFailed,
                [DetailedChildJobResult.HttpsDeviceFirmwareDoesNotSupport] = Resources.JobResultCode_IncompatibleFirmware,
                [DetailedChildJobResult.HttpsNoServerCertificatesInstalled] = Resources.JobResultCode_NoServerCertificateInstalled,
                [DetailedChildJobResult.HttpsSeveralServerCertificatesInstalled] = Resources.JobResultCode_SeveralServerCertificateInstalled,
                [DetailedChildJobResult.HttpsEnableFailure] = Resources.JobResultCode_HttpsEnableFailed,
                [DetailedChildJobResult.HttpsDisableFailure] = Resources.JobResultCode_HttpsDisableFailed,
                [DetailedChildJobResult.HttpsLostConnectionFailure] = Resources.JobResultCode_HttpsLostconnection,
                [DetailedChildJobResult.GenerateCsrCertificateProblem] = Resources.JobResultCode_GenerateCertificate_CertificateAuthorityBeforeValidityPeriod,
                [DetailedChildJobResult.GenerateCsrCAvalidityShorterThanRequestValidDays] = Resources.JobResultCode_GenerateCertificateCAValidityShorterThanRequestValidDays,
                [DetailedChildJobResult.GenerateCsrCertificateOutOfDate] = Resources.JobResultCode_GenerateCertificate_CertificateAuthorityExpired,
                [DetailedChildJobResult.FetchAcapApplicationStateHttpError] = Resources.JobResultDetails_DeviceCommunicationError,
                [DetailedChildJobResult.FetchAcapApplicationStateFetchFailedUnauthorized] = Resources.JobResultDetails_IncorrectPassword,
                [DetailedChildJobResult.AcapInstallClientServerUploadFilesError] = Resources.JobResultCode_AcapClientServerUploadFilesError,
                [DetailedChildJobResult.AcapInstallRequireRestart] = Resources.JobResultCode_AcapCorruptApplicationError,
                [DetailedChildJobResult.AcapInstallPackageInvalidForTargetError] = Resources.JobResultCode_AcapInstallPackageNotValidError,
                [DetailedChildJobResult.AcapInstallApplicationNotStartingError] = Resources.JobResultCode_AcapApplicationNotStartedError,
                [DetailedChildJobResult.AcapInstallMaximumNumberOfApplicationsReached] = Resources.JobResultCode_AcapInstallPackageTooLarge,
                [DetailedChildJobResult.AcapInstallDifferentApplicationRunning] = Resources.JobResultCode_AcapAnotherApplicationRunningError,
                [DetailedChildJobResult.AcapLicenseAppIdNotMatchingKey] = Resources.JobResultCode_AcapLicenseKeyUploadAppIdNotMatchingError,
                [DetailedChildJobResult.AcapLicenseInvalidKey] = Resources.JobResultCode_AcapLicenseKeyUploadInvalidKeyError,
                [DetailedChildJobResult.AcapLicenseAppVersionNotInKeyRange] = Resources.JobResultCode_AcapLicenseKeyUploadAppVersionNotInSpanError,
                [DetailedChildJobResult.AcapLicenseInstallFailed] = Resources.JobResultCode_AcapLicenseKeyUploadError,
                [DetailedChildJobResult.AcapLicenseKeyBoundToAnotherDevice] = Resources.JobResultCode_AcapLicenseKeyUploadIncorrectSerialNoError,
                [DetailedChildJobResult.AcapLicenseUnsupportedValue] = Resources.JobResultCode_AcapLicenseKeyUploadBadAppConfigError,
                [DetailedChildJobResult.AcapInstallFileSizeLimitation] = Resources.JobResultCode_AcapNoFileWithMatchingArchitecture,
                [DetailedChildJobResult.AcapInstallLowEmbeddedDevelopmentVersion] = Resources.JobResultCode_AcapTooLowEmbeddedDevelopmentVersion,
                [DetailedChildJobResult.DeviceMaintenanceJobFailed] = Resources.JobResultCode_DeviceMaintenanceError,
                [DetailedChildJobResult.DeviceMaintenanceJobInstallerVerificationError] = Resources.JobResultCode_InstallationVerifierTestsWithError,
                [DetailedChildJobResult.AutostartNotSupportedByPackage] = Resources.JobResultCode_PackageNotCompatible,
                [DetailedChildJobResult.FetchAcapApplicationStateError] = Resources.JobResultDetails_UnexpectedError,
                [DetailedChildJobResult.StartApplicationHttpError] = Resources.JobResultDetails_DeviceCommunicationError,
                [DetailedChildJobResult.StartApplicationFetchFailedUnauthorized] = Resources.JobResultDetails_IncorrectPassword,
                [DetailedChildJobResult.StartApplicationFetchFailedTimeout] = Resources.JobResultDetails_UnexpectedError,
                [DetailedChildJobResult.StopApplicationHttpError] = Resources.JobResultDetails_DeviceCommunicationError,
                [DetailedChildJobResult.StopApplicationFetchFailedUnauthorized] = Resources.JobResultDetails_IncorrectPassword,
                [DetailedChildJobResult.StartApplicationNotInstalled] = Resources.JobResultDetails_UnexpectedError,
                [DetailedChildJobResult.AcapInstallFileSizeLimitation] = Resources.JobResultDetails_DeviceNotSupported,
                [DetailedChildJobResult.ClientResultNotSupported] = Resources.JobResultDetails_EndpointNotSupported,
                [DetailedChildJobResult.CertificatesGeneralHttpElementOfUnknownType] = Resources.JobResultDetails_UnexpectedError,
                [DetailedChildJobResult.PresetInformationCollectorSuccess] = string.Empty,
                [DetailedChildJobResult.UpdateStreamProfileJobStreamProfileConflictsWithPartialUpdate] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPresetMaintenenceFailed] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPresetSetCodeFailed] = string.Empty,
                [DetailedChildJobResult.UpdateConfigurationFromPresetIncompatibleFirmwareVersionToIgnorePreset] = string.Empty,
                [DetailedChildJobResult.UpdateConfigurationFromPresetIpAddressesInPresetHasChanged] = string.Empty,
                [DetailedChildJobResult.UpdateConfigurationFromPresetFailedToFindPresetForThisDevice] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPresetSetParameterFailed] = string.Empty,
                [DetailedChildJobResult.PresetInformationCollectorIncompatibleFirmwareVersion] = string.Empty,
                [DetailedChildJobResult.PresetInformationCollectorFailure] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPreset_ParameterLockedCannotSetParameter] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPresetSetUnexpectedState] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPresetDetectedClientChange] = string.Empty,
                [DetailedChildJobResult.ImportDataFolderFailed] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPresetFailed] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPresetSetActionRuleFailed] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPresetSetStreamProfileFailed] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPresetSetVmdWindowFailed] = string.Empty,
                [DetailedChildJobResult.SetConfigurationFromPresetSetPrivacyMaskFailed] = string.Empty,
                [DetailedChildJobResult.UpdateConfigurationFromPresetFailed] = string.Empty,
                [DetailedChildJobResult.ExportDataFolderFailed] = string.Empty,
            };
        }
    }
}
