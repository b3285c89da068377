namespace Client.Properties {
    public partial class Resources {
        
        public static string CoordinateRange_Format {
            get {
                return ResourceManager.GetString("CoordinateRange_Format", resourceCulture);
            }
        }

        public static string Coordinates_colon {
            get {
                return ResourceManager.GetString("Coordinates_colon", resourceCulture);
            }
        }

        public static string Copied {
            get {
                return ResourceManager.GetString("Copied", resourceCulture);
            }
        }

        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }

        public static string Copy_Acc_Dots {
            get {
                return ResourceManager.GetString("Copy_Acc_Dots", resourceCulture);
            }
        }

        public static string CopyDay {
            get {
                return ResourceManager.GetString("CopyDay", resourceCulture);
            }
        }

        public static string CouldntConnect {
            get {
                return ResourceManager.GetString("CouldntConnect", resourceCulture);
            }
        }

        public static string CouldntConnectDialog_Description {
            get {
                return ResourceManager.GetString("CouldntConnectDialog_Description", resourceCulture);
            }
        }

        public static string CountdownInSeconds {
            get {
                return ResourceManager.GetString("CountdownInSeconds", resourceCulture);
            }
        }

        public static string CountdownInSecondsDescription {
            get {
                return ResourceManager.GetString("CountdownInSecondsDescription", resourceCulture);
            }
        }

        public static string CountryCodeOrEmptyValidationRule_ErrorMessage {
            get {
                return ResourceManager.GetString("CountryCodeOrEmptyValidationRule_ErrorMessage", resourceCulture);
            }
        }

        public static string CreateAction {
            get {
                return ResourceManager.GetString("CreateAction", resourceCulture);
            }
        }

        public static string CreateConfigurationWizard_SelectConfiguration_Title {
            get {
                return ResourceManager.GetString("CreateConfigurationWizard_SelectConfiguration_Title", resourceCulture);
            }
        }

        public static string CreateConfigurationWizard_Summary_Title {
            get {
                return ResourceManager.GetString("CreateConfigurationWizard_Summary_Title", resourceCulture);
            }
        }

        public static string CreateConfigurationWizardDialog_CreateConfigurationFile {
            get {
                return ResourceManager.GetString("CreateConfigurationWizardDialog_CreateConfigurationFile", resourceCulture);
            }
        }

        public static string Created {
            get {
                return ResourceManager.GetString("Created", resourceCulture);
            }
        }

        public static string CreateTurnRulesOnOrOffAction {
            get {
                return ResourceManager.GetString("CreateTurnRulesOnOrOffAction", resourceCulture);
            }
        }

        public static string CredentialsControl_ChangeServer {
            get {
                return ResourceManager.GetString("CredentialsControl_ChangeServer", resourceCulture);
            }
        }

        public static string CredentialsControl_CurrentUser {
            get {
                return ResourceManager.GetString("CredentialsControl_CurrentUser", resourceCulture);
            }
        }

        public static string CredentialsControl_OtherUser {
            get {
                return ResourceManager.GetString("CredentialsControl_OtherUser", resourceCulture);
            }
        }

        public static string CredentialsControl_RememberMe {
            get {
                return ResourceManager.GetString("CredentialsControl_RememberMe", resourceCulture);
            }
        }

        public static string CredentialsDialog_CommunicationError {
            get {
                return ResourceManager.GetString("CredentialsDialog_CommunicationError", resourceCulture);
            }
        }

        public static string CredentialsDialog_InvalidCredentials {
            get {
                return ResourceManager.GetString("CredentialsDialog_InvalidCredentials", resourceCulture);
            }
        }

        public static string CredentialsDialog_InvalidCredentials_DeviceClocksUnsync {
            get {
                return ResourceManager.GetString("CredentialsDialog_InvalidCredentials_DeviceClocksUnsync", resourceCulture);
            }
        }

        public static string CredentialsDialog_RememberMe {
            get {
                return ResourceManager.GetString("CredentialsDialog_RememberMe", resourceCulture);
            }
        }

        public static string CredentialsDialog_Title {
            get {
                return ResourceManager.GetString("CredentialsDialog_Title", resourceCulture);
            }
        }

        public static string CredentialsDialog_UnsupportedOnvifHttpsOption {
            get {
                return ResourceManager.GetString("CredentialsDialog_UnsupportedOnvifHttpsOption", resourceCulture);
            }
        }

        public static string CredentialsDialog_UseCurrentUser {
            get {
                return ResourceManager.GetString("CredentialsDialog_UseCurrentUser", resourceCulture);
            }
        }

        public static string CredentialsDialog_UseForAllServers {
            get {
                return ResourceManager.GetString("CredentialsDialog_UseForAllServers", resourceCulture);
            }
        }

        public static string CurrentPassword {
            get {
                return ResourceManager.GetString("CurrentPassword", resourceCulture);
            }
        }

        public static string CustomizeCommand_FailedToSetRegistry {
            get {
                return ResourceManager.GetString("CustomizeCommand_FailedToSetRegistry", resourceCulture);
            }
        }

        public static string CustomizeCommand_RestartClient {
            get {
                return ResourceManager.GetString("CustomizeCommand_RestartClient", resourceCulture);
            }
        }

        public static string CustomizeCommand_RestartClient_Title {
            get {
                return ResourceManager.GetString("CustomizeCommand_RestartClient_Title", resourceCulture);
            }
        }

        public static string CustomizeDialog_HardwareDecodingMode_Automatic {
            get {
                return ResourceManager.GetString("CustomizeDialog_HardwareDecodingMode_Automatic", resourceCulture);
            }
        }

        public static string CustomizeDialog_HardwareDecodingMode_Custom {
            get {
                return ResourceManager.GetString("CustomizeDialog_HardwareDecodingMode_Custom", resourceCulture);
            }
        }

        public static string CustomizeDialog_HardwareDecodingMode_Off {
            get {
                return ResourceManager.GetString("CustomizeDialog_HardwareDecodingMode_Off", resourceCulture);
            }
        }

        public static string CustomizeDialog_HardwareDecodingMode_On {
            get {
                return ResourceManager.GetString("CustomizeDialog_HardwareDecodingMode_On", resourceCulture);
            }
        }

        public static string CustomizeDialog_SelectSnapshotFolder {
            get {
                return ResourceManager.GetString("CustomizeDialog_SelectSnapshotFolder", resourceCulture);
            }
        }

        public static string CustomScheduleColon {
            get {
                return ResourceManager.GetString("CustomScheduleColon", resourceCulture);
            }
        }

        public static string CustomTime {
            get {
                return ResourceManager.GetString("CustomTime", resourceCulture);
            }
        }

        public static string DarkTheme_Name {
            get {
                return ResourceManager.GetString("DarkTheme_Name", resourceCulture);
            }
        }

        public static string DateTimeIntervalSelector_EndTime {
            get {
                return ResourceManager.GetString("DateTimeIntervalSelector_EndTime", resourceCulture);
            }
        }

        public static string DateTimeIntervalSelector_StartTime {
            get {
                return ResourceManager.GetString("DateTimeIntervalSelector_StartTime", resourceCulture);
            }
        }

        public static string DateTimePopup_ToolTip {
            get {
                return ResourceManager.GetString("DateTimePopup_ToolTip", resourceCulture);
            }
        }

        public static string Day {
            get {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }

        public static string DaySchedule {
            get {
                return ResourceManager.GetString("DaySchedule", resourceCulture);
            }
        }

        public static string Decoder_CameraIsUnlicensed {
            get {
                return ResourceManager.GetString("Decoder_CameraIsUnlicensed", resourceCulture);
            }
        }

        public static string Decoder_DecoderIsNotAccessible {
            get {
                return ResourceManager.GetString("Decoder_DecoderIsNotAccessible", resourceCulture);
            }
        }

        public static string Decoder_ShowOn {
            get {
                return ResourceManager.GetString("Decoder_ShowOn", resourceCulture);
            }
        }

        public static string Decoder_VirtualCamerasNotSupported {
            get {
                return ResourceManager.GetString("Decoder_VirtualCamerasNotSupported", resourceCulture);
            }
        }

        public static string DecoderAction_Description {
            get {
                return ResourceManager.GetString("DecoderAction_Description", resourceCulture);
            }
        }

        public static string DecoderAction_DescriptionWithInfo {
            get {
                return ResourceManager.GetString("DecoderAction_DescriptionWithInfo", resourceCulture);
            }
        }

        public static string DecoderAction_DetailedDescription {
            get {
                return ResourceManager.GetString("DecoderAction_DetailedDescription", resourceCulture);
            }
        }

        public static string DecoderActionDialog_CreateTitle {
            get {
                return ResourceManager.GetString("DecoderActionDialog_CreateTitle", resourceCulture);
            }
        }

        public static string DecoderActionDialog_Decoder {
            get {
                return ResourceManager.GetString("DecoderActionDialog_Decoder", resourceCulture);
            }
        }

        public static string DecoderActionDialog_Duration {
            get {
                return ResourceManager.GetString("DecoderActionDialog_Duration", resourceCulture);
            }
        }

        public static string DecoderActionDialog_DurationTime_EnterNumber {
            get {
                return ResourceManager.GetString("DecoderActionDialog_DurationTime_EnterNumber", resourceCulture);
            }
        }

        public static string DecoderActionDialog_EditTitle {
            get {
                return ResourceManager.GetString("DecoderActionDialog_EditTitle", resourceCulture);
            }
        }

        public static string DecoderActionDialog_View {
            get {
                return ResourceManager.GetString("DecoderActionDialog_View", resourceCulture);
            }
        }

        public static string DecoderError_CommunicationError {
            get {
                return ResourceManager.GetString("DecoderError_CommunicationError", resourceCulture);
            }
        }

        public static string DecoderError_CouldNotFindSupportedResolution {
            get {
                return ResourceManager.GetString("DecoderError_CouldNotFindSupportedResolution", resourceCulture);
            }
        }

        public static string DecoderError_FailedToFindCamera {
            get {
                return ResourceManager.GetString("DecoderError_FailedToFindCamera", resourceCulture);
            }
        }

        public static string DecoderError_InternalError {
            get {
                return ResourceManager.GetString("DecoderError_InternalError", resourceCulture);
            }
        }

        public static string DecoderError_MultiServerSplitView {
            get {
                return ResourceManager.GetString("DecoderError_MultiServerSplitView", resourceCulture);
            }
        }

        public static string DecoderError_Title {
            get {
                return ResourceManager.GetString("DecoderError_Title", resourceCulture);
            }
        }

        public static string DecoderError_ViewExceedsMaximumStreams {
            get {
                return ResourceManager.GetString("DecoderError_ViewExceedsMaximumStreams", resourceCulture);
            }
        }

        public static string Decoders {
            get {
                return ResourceManager.GetString("Decoders", resourceCulture);
            }
        }

        public static string DefaultNameForDevicesWithNoModelName {
            get {
                return ResourceManager.GetString("DefaultNameForDevicesWithNoModelName", resourceCulture);
            }
        }

        public static string Delay {
            get {
                return ResourceManager.GetString("Delay", resourceCulture);
            }
        }

        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }

        public static string Delete_Acc {
            get {
                return ResourceManager.GetString("Delete_Acc", resourceCulture);
            }
        }

        public static string Delete_Bookmark {
            get {
                return ResourceManager.GetString("Delete_Bookmark", resourceCulture);
            }
        }

        public static string DeleteDaySchedule {
            get {
                return ResourceManager.GetString("DeleteDaySchedule", resourceCulture);
            }
        }

        public static string DeleteDialog_IssuedTo {
            get {
                return ResourceManager.GetString("DeleteDialog_IssuedTo", resourceCulture);
            }
        }

        public static string DeleteLogInterval_Failed_Set {
            get {
                return ResourceManager.GetString("DeleteLogInterval_Failed_Set", resourceCulture);
            }
        }

        public static string DeleteTagCommand_Warn {
            get {
                return ResourceManager.GetString("DeleteTagCommand_Warn", resourceCulture);
            }
        }

        public static string DeleteTagCommand_WarnTitle {
            get {
                return ResourceManager.GetString("DeleteTagCommand_WarnTitle", resourceCulture);
            }
        }

        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        public static string Description_Colon {
            get {
                return ResourceManager.GetString("Description_Colon", resourceCulture);
            }
        }

        public static string DetailsDialog_Details {
            get {
                return ResourceManager.GetString("DetailsDialog_Details", resourceCulture);
            }
        }

        public static string Device_Colon {
            get {
                return ResourceManager.GetString("Device_Colon", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_AllowHttp {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_AllowHttp", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_AllowHttps {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_AllowHttps", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_CertificateHasExpired {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_CertificateHasExpired", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_CertificateIsAboutToExpire {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_CertificateIsAboutToExpire", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_CredentialsMismatch {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_CredentialsMismatch", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_DigestError {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_DigestError", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_EnterNewCredentials {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_EnterNewCredentials", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_HttpFailed {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_HttpFailed", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_HttpsFailed {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_HttpsFailed", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_InMaintenance {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_InMaintenance", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_NoHttpNoHttpsConnection {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_NoHttpNoHttpsConnection", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_NotAccessible {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_NotAccessible", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_NotConnectableOverSetHostname {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_NotConnectableOverSetHostname", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_Ok {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_Ok", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_RequiresRootSetup {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_RequiresRootSetup", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_UnsupportedAudioCodec {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_UnsupportedAudioCodec", resourceCulture);
            }
        }

        public static string Device_ExtendedStatusDescription_UnsupportedVideoCodec {
            get {
                return ResourceManager.GetString("Device_ExtendedStatusDescription_UnsupportedVideoCodec", resourceCulture);
            }
        }

        public static string Device_Factory_Reset_Failed {
            get {
                return ResourceManager.GetString("Device_Factory_Reset_Failed", resourceCulture);
            }
        }

        public static string Device_Factory_Reset_Progress {
            get {
                return ResourceManager.GetString("Device_Factory_Reset_Progress", resourceCulture);
            }
        }

        public static string Device_Factory_Reset_Title {
            get {
                return ResourceManager.GetString("Device_Factory_Reset_Title", resourceCulture);
            }
        }

        public static string Device_FirmwareNotSupported {
            get {
                return ResourceManager.GetString("Device_FirmwareNotSupported", resourceCulture);
            }
        }

        public static string Device_HttpsCertificateAuthorityExpired {
            get {
                return ResourceManager.GetString("Device_HttpsCertificateAuthorityExpired", resourceCulture);
            }
        }

        public static string Device_HttpsCertificateAuthorityExpiredTooltip {
            get {
                return ResourceManager.GetString("Device_HttpsCertificateAuthorityExpiredTooltip", resourceCulture);
            }
        }

        public static string Device_HttpsCertificateNameMismatch {
            get {
                return ResourceManager.GetString("Device_HttpsCertificateNameMismatch", resourceCulture);
            }
        }

        public static string Device_HttpsCertificateNameMismatchTooltip {
            get {
                return ResourceManager.GetString("Device_HttpsCertificateNameMismatchTooltip", resourceCulture);
            }
        }

        public static string Device_HttpsCertificateNotTrusted {
            get {
                return ResourceManager.GetString("Device_HttpsCertificateNotTrusted", resourceCulture);
            }
        }

        public static string Device_HttpsCertificateNotTrustedTooltip {
            get {
                return ResourceManager.GetString("Device_HttpsCertificateNotTrustedTooltip", resourceCulture);
            }
        }

        public static string Device_OperationResult_AccessControlCorrupt {
            get {
                return ResourceManager.GetString("Device_OperationResult_AccessControlCorrupt", resourceCulture);
            }
        }

        public static string Device_OperationResult_AddressAlreadyInUse {
            get {
                return ResourceManager.GetString("Device_OperationResult_AddressAlreadyInUse", resourceCulture);
            }
        }

        public static string Device_OperationResult_CertificateSetupFailed {
            get {
                return ResourceManager.GetString("Device_OperationResult_CertificateSetupFailed", resourceCulture);
            }
        }

        public static string Device_OperationResult_CommunicationError {
            get {
                return ResourceManager.GetString("Device_OperationResult_CommunicationError", resourceCulture);
            }
        }

        public static string Device_OperationResult_ConcurrentUpdateError {
            get {
                return ResourceManager.GetString("Device_OperationResult_ConcurrentUpdateError", resourceCulture);
            }
        }

        public static string Device_OperationResult_DuplicateRecordError {
            get {
                return ResourceManager.GetString("Device_OperationResult_DuplicateRecordError", resourceCulture);
            }
        }

        public static string Device_OperationResult_Error {
            get {
                return ResourceManager.GetString("Device_OperationResult_Error", resourceCulture);
            }
        }

        public static string Device_OperationResult_FailedToConfigureNtp {
            get {
                return ResourceManager.GetString("Device_OperationResult_FailedToConfigureNtp", resourceCulture);
            }
        }

        public static string Device_OperationResult_HasVideoSource {
            get {
                return ResourceManager.GetString("Device_OperationResult_HasVideoSource", resourceCulture);
            }
        }

        public static string Device_OperationResult_InvalidPtzConfiguration {
            get {
                return ResourceManager.GetString("Device_OperationResult_InvalidPtzConfiguration", resourceCulture);
            }
        }

        public static string Device_OperationResult_InvalidVideoView {
            get {
                return ResourceManager.GetString("Device_OperationResult_InvalidVideoView", resourceCulture);
            }
        }

        public static string Device_OperationResult_MaxNumberOfProfilesReached {
            get {
                return ResourceManager.GetString("Device_OperationResult_MaxNumberOfProfilesReached", resourceCulture);
            }
        }

        public static string Device_OperationResult_ModelNotSupported {
            get {
                return ResourceManager.GetString("Device_OperationResult_ModelNotSupported", resourceCulture);
            }
        }

        public static string Device_OperationResult_ModifyDeletedError {
            get {
                return ResourceManager.GetString("Device_OperationResult_ModifyDeletedError", resourceCulture);
            }
        }

        public static string Device_OperationResult_NoContactError {
            get {
                return ResourceManager.GetString("Device_OperationResult_NoContactError", resourceCulture);
            }
        }

        public static string Device_OperationResult_NotSameDeviceError {
            get {
                return ResourceManager.GetString("Device_OperationResult_NotSameDeviceError", resourceCulture);
            }
        }

        public static string Device_OperationResult_ObsoleteFirmwareVersion {
            get {
                return ResourceManager.GetString("Device_OperationResult_ObsoleteFirmwareVersion", resourceCulture);
            }
        }

        public static string Device_OperationResult_OutOfRangeVideoSource {
            get {
                return ResourceManager.GetString("Device_OperationResult_OutOfRangeVideoSource", resourceCulture);
            }
        }

        public static string Device_OperationResult_SetPasswordFailed {
            get {
                return ResourceManager.GetString("Device_OperationResult_SetPasswordFailed", resourceCulture);
            }
        }

        public static string Device_OperationResult_UnauthorizedError {
            get {
                return ResourceManager.GetString("Device_OperationResult_UnauthorizedError", resourceCulture);
            }
        }

        public static string Device_Reload {
            get {
                return ResourceManager.GetString("Device_Reload", resourceCulture);
            }
        }

        public static string Device_Reload_Failed {
            get {
                return ResourceManager.GetString("Device_Reload_Failed", resourceCulture);
            }
        }

        public static string Device_Reload_Title {
            get {
                return ResourceManager.GetString("Device_Reload_Title", resourceCulture);
            }
        }

        public static string Device_Replacable_Devices {
            get {
                return ResourceManager.GetString("Device_Replacable_Devices", resourceCulture);
            }
        }

        public static string Device_Replace_FailureHeaderText {
            get {
                return ResourceManager.GetString("Device_Replace_FailureHeaderText", resourceCulture);
            }
        }

        public static string Device_Replace_SuccessHeaderText {
            get {
                return ResourceManager.GetString("Device_Replace_SuccessHeaderText", resourceCulture);
            }
        }

        public static string Device_Replace_SuccessText {
            get {
                return ResourceManager.GetString("Device_Replace_SuccessText", resourceCulture);
            }
        }

        public static string Device_Replace_SuccessTitle {
            get {
                return ResourceManager.GetString("Device_Replace_SuccessTitle", resourceCulture);
            }
        }

        public static string Device_Replace_Title {
            get {
                return ResourceManager.GetString("Device_Replace_Title", resourceCulture);
            }
        }

        public static string Device_Restart_Failed {
            get {
                return ResourceManager.GetString("Device_Restart_Failed", resourceCulture);
            }
        }

        public static string Device_Restart_Title {
            get {
                return ResourceManager.GetString("Device_Restart_Title", resourceCulture);
            }
        }

        public static string Device_SelectedDevices {
            get {
                return ResourceManager.GetString("Device_SelectedDevices", resourceCulture);
            }
        }

        public static string Device_SelectedDevicesWithTitle {
            get {
                return ResourceManager.GetString("Device_SelectedDevicesWithTitle", resourceCulture);
            }
        }

        public static string Device_SetPassword {
            get {
                return ResourceManager.GetString("Device_SetPassword", resourceCulture);
            }
        }

        public static string Device_SetPassword_Failed {
            get {
                return ResourceManager.GetString("Device_SetPassword_Failed", resourceCulture);
            }
        }

        public static string Device_SetPassword_Title {
            get {
                return ResourceManager.GetString("Device_SetPassword_Title", resourceCulture);
            }
        }

        public static string Device_StatusDescription_CertificateHasExpired {
            get {
                return ResourceManager.GetString("Device_StatusDescription_CertificateHasExpired", resourceCulture);
            }
        }

        public static string Device_StatusDescription_CertificateIsAboutToExpire {
            get {
                return ResourceManager.GetString("Device_StatusDescription_CertificateIsAboutToExpire", resourceCulture);
            }
        }

        public static string Device_StatusDescription_CredentialsMismatch {
            get {
                return ResourceManager.GetString("Device_StatusDescription_CredentialsMismatch", resourceCulture);
            }
        }

        public static string Device_StatusDescription_DigestError {
            get {
                return ResourceManager.GetString("Device_StatusDescription_DigestError", resourceCulture);
            }
        }

        public static string Device_StatusDescription_HttpFailed {
            get {
                return ResourceManager.GetString("Device_StatusDescription_HttpFailed", resourceCulture);
            }
        }

        public static string Device_StatusDescription_HttpsFailed {
            get {
                return ResourceManager.GetString("Device_StatusDescription_HttpsFailed", resourceCulture);
            }
        }

        public static string Device_StatusDescription_InMaintenance {
            get {
                return ResourceManager.GetString("Device_StatusDescription_InMaintenance", resourceCulture);
            }
        }

        public static string Device_StatusDescription_NoContactWithServer {
            get {
                return ResourceManager.GetString("Device_StatusDescription_NoContactWithServer", resourceCulture);
            }
        }

        public static string Device_StatusDescription_NoHttpNoHttpsConnection {
            get {
                return ResourceManager.GetString("Device_StatusDescription_NoHttpNoHttpsConnection", resourceCulture);
            }
        }

        public static string Device_StatusDescription_NotAccessible {
            get {
                return ResourceManager.GetString("Device_StatusDescription_NotAccessible", resourceCulture);
            }
        }

        public static string Device_StatusDescription_NotConnectableOverSetHostname {
            get {
                return ResourceManager.GetString("Device_StatusDescription_NotConnectableOverSetHostname", resourceCulture);
            }
        }

        public static string Device_StatusDescription_RequiresRootSetup {
            get {
                return ResourceManager.GetString("Device_StatusDescription_RequiresRootSetup", resourceCulture);
            }
        }

        public static string Device_StatusDescription_UnsupportedAudioCodec {
            get {
                return ResourceManager.GetString("Device_StatusDescription_UnsupportedAudioCodec", resourceCulture);
            }
        }

        public static string Device_StatusDescription_UnsupportedVideoCodec {
            get {
                return ResourceManager.GetString("Device_StatusDescription_UnsupportedVideoCodec", resourceCulture);
            }
        }

        public static string Device_UserSetupRequired {
            get {
                return ResourceManager.GetString("Device_UserSetupRequired", resourceCulture);
            }
        }

        public static string Device_VerifyCredentials {
            get {
                return ResourceManager.GetString("Device_VerifyCredentials", resourceCulture);
            }
        }

        public static string Device_VerifyCredentials_Failed {
            get {
                return ResourceManager.GetString("Device_VerifyCredentials_Failed", resourceCulture);
            }
        }

        public static string DeviceBrowserDialog_Firmware {
            get {
                return ResourceManager.GetString("DeviceBrowserDialog_Firmware", resourceCulture);
            }
        }

        public static string DeviceConfiguration {
            get {
                return ResourceManager.GetString("DeviceConfiguration", resourceCulture);
            }
        }

        public static string DeviceConfiguration_Failed {
            get {
                return ResourceManager.GetString("DeviceConfiguration_Failed", resourceCulture);
            }
        }

        public static string DeviceConfiguration_Parameter_ComboBoxWarning {
            get {
                return ResourceManager.GetString("DeviceConfiguration_Parameter_ComboBoxWarning", resourceCulture);
            }
        }

        public static string DeviceConfiguration_Title {
            get {
                return ResourceManager.GetString("DeviceConfiguration_Title", resourceCulture);
            }
        }

        public static string DeviceConfigurationView_Edit {
            get {
                return ResourceManager.GetString("DeviceConfigurationView_Edit", resourceCulture);
            }
        }

        public static string DeviceConfigurationViewModel_Title {
            get {
                return ResourceManager.GetString("DeviceConfigurationViewModel_Title", resourceCulture);
            }
        }

        public static string DeviceConfigurationWizard_DeviceSource_ToolTip {
            get {
                return ResourceManager.GetString("DeviceConfigurationWizard_DeviceSource_ToolTip", resourceCulture);
            }
        }

        public static string DeviceConfigurationWizard_DialogTitle {
            get {
                return ResourceManager.GetString("DeviceConfigurationWizard_DialogTitle", resourceCulture);
            }
        }

        public static string DeviceConfigurationWizard_FileSource_ToolTip {
            get {
                return ResourceManager.GetString("DeviceConfigurationWizard_FileSource_ToolTip", resourceCulture);
            }
        }

        public static string DeviceConfigurationWizard_LoadFileFailed {
            get {
                return ResourceManager.GetString("DeviceConfigurationWizard_LoadFileFailed", resourceCulture);
            }
        }

        public static string DeviceConfigurationWizard_MergedSource_ToolTip {
            get {
                return ResourceManager.GetString("DeviceConfigurationWizard_MergedSource_ToolTip", resourceCulture);
            }
        }

        public static string DeviceConfigurationWizard_SelectConfiguration_Title {
            get {
                return ResourceManager.GetString("DeviceConfigurationWizard_SelectConfiguration_Title", resourceCulture);
            }
        }

        public static string DeviceConfigurationWizard_SelectDevice_Title {
            get {
                return ResourceManager.GetString("DeviceConfigurationWizard_SelectDevice_Title", resourceCulture);
            }
        }

        public static string DeviceConfigurationWizard_Summary_Title {
            get {
                return ResourceManager.GetString("DeviceConfigurationWizard_Summary_Title", resourceCulture);
            }
        }

        public static string DeviceConfigurationWizardDialog_ConfigureDevices {
            get {
                return ResourceManager.GetString("DeviceConfigurationWizardDialog_ConfigureDevices", resourceCulture);
            }
        }

        public static string DeviceCredentialsDialog_DeviceRequiresPassword {
            get {
                return ResourceManager.GetString("DeviceCredentialsDialog_DeviceRequiresPassword", resourceCulture);
            }
        }

        public static string DeviceCredentialsDialog_EnterDeviceCredentials {
            get {
                return ResourceManager.GetString("DeviceCredentialsDialog_EnterDeviceCredentials", resourceCulture);
            }
        }

        public static string DeviceCredentialsDialog_InfoTooltip_BruteForceProtected {
            get {
                return ResourceManager.GetString("DeviceCredentialsDialog_InfoTooltip_BruteForceProtected", resourceCulture);
            }
        }

        public static string DeviceCredentialsDialog_TryPassword {
            get {
                return ResourceManager.GetString("DeviceCredentialsDialog_TryPassword", resourceCulture);
            }
        }

        public static string DeviceCredentialsDialog_TryPasswordOnAll_BruteForceProtected {
            get {
                return ResourceManager.GetString("DeviceCredentialsDialog_TryPasswordOnAll_BruteForceProtected", resourceCulture);
            }
        }

        public static string DeviceDialog_NonUniqueName {
            get {
                return ResourceManager.GetString("DeviceDialog_NonUniqueName", resourceCulture);
            }
        }

        public static string DeviceEventTrigger_Description {
            get {
                return ResourceManager.GetString("DeviceEventTrigger_Description", resourceCulture);
            }
        }

        public static string DeviceEventTrigger_Description_MissingInformation {
            get {
                return ResourceManager.GetString("DeviceEventTrigger_Description_MissingInformation", resourceCulture);
            }
        }

        public static string DeviceEventTrigger_NoCamerasFound {
            get {
                return ResourceManager.GetString("DeviceEventTrigger_NoCamerasFound", resourceCulture);
            }
        }

        public static string DeviceEventTriggerDialog_Activity {
            get {
                return ResourceManager.GetString("DeviceEventTriggerDialog_Activity", resourceCulture);
            }
        }
    }
}
