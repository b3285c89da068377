namespace Client.Properties {
    
    public partial class Resources {

        public static string CameraStreamViewModel_UnknownServer {
            get {
                return ResourceManager.GetString("CameraStreamViewModel_UnknownServer", resourceCulture);
            }
        }
        
        public static string CameraTag_Root {
            get {
                return ResourceManager.GetString("CameraTag_Root", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_CameraDoesNotSupportLiveView {
            get {
                return ResourceManager.GetString("CameraVideoControl_CameraDoesNotSupportLiveView", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_Disabled {
            get {
                return ResourceManager.GetString("CameraVideoControl_Disabled", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_Disconnected {
            get {
                return ResourceManager.GetString("CameraVideoControl_Disconnected", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_LiveViewWillAppearWhenActivatedOnCamera {
            get {
                return ResourceManager.GetString("CameraVideoControl_LiveViewWillAppearWhenActivatedOnCamera", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_Maintenance {
            get {
                return ResourceManager.GetString("CameraVideoControl_Maintenance", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_MissingDecoders {
            get {
                return ResourceManager.GetString("CameraVideoControl_MissingDecoders", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_MissingServer {
            get {
                return ResourceManager.GetString("CameraVideoControl_MissingServer", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_NoAccess {
            get {
                return ResourceManager.GetString("CameraVideoControl_NoAccess", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_NotLicensed {
            get {
                return ResourceManager.GetString("CameraVideoControl_NotLicensed", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_Placeholder {
            get {
                return ResourceManager.GetString("CameraVideoControl_Placeholder", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_Reconnecting {
            get {
                return ResourceManager.GetString("CameraVideoControl_Reconnecting", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_RemoteActivationAvailable {
            get {
                return ResourceManager.GetString("CameraVideoControl_RemoteActivationAvailable", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_RemoteActivationFailed {
            get {
                return ResourceManager.GetString("CameraVideoControl_RemoteActivationFailed", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_RemoteDesktop {
            get {
                return ResourceManager.GetString("CameraVideoControl_RemoteDesktop", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_Removed {
            get {
                return ResourceManager.GetString("CameraVideoControl_Removed", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_RequiresRootSetup {
            get {
                return ResourceManager.GetString("CameraVideoControl_RequiresRootSetup", resourceCulture);
            }
        }
        
        public static string CameraVideoControl_ServerNotLicensed {
            get {
                return ResourceManager.GetString("CameraVideoControl_ServerNotLicensed", resourceCulture);
            }
        }
        
        public static string CameraView_Access_Denied {
            get {
                return ResourceManager.GetString("CameraView_Access_Denied", resourceCulture);
            }
        }
        
        public static string CameraView_No_Recording {
            get {
                return ResourceManager.GetString("CameraView_No_Recording", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Canceled {
            get {
                return ResourceManager.GetString("Canceled", resourceCulture);
            }
        }
        
        public static string CancelTask {
            get {
                return ResourceManager.GetString("CancelTask", resourceCulture);
            }
        }
        
        public static string Cannot_Add_Empty_Email {
            get {
                return ResourceManager.GetString("Cannot_Add_Empty_Email", resourceCulture);
            }
        }
        
        public static string CertificateAuthorityViewModel_GenerateCertificateAuthCaption {
            get {
                return ResourceManager.GetString("CertificateAuthorityViewModel_GenerateCertificateAuthCaption", resourceCulture);
            }
        }
        
        public static string CertificateAuthorityViewModel_GenerateCertificateAuthReplaceWarning_Pro {
            get {
                return ResourceManager.GetString("CertificateAuthorityViewModel_GenerateCertificateAuthReplaceWarning_Pro", resourceCulture);
            }
        }
        
        public static string CertificateAuthorityViewModel_ImportCertificateAuthCaption {
            get {
                return ResourceManager.GetString("CertificateAuthorityViewModel_ImportCertificateAuthCaption", resourceCulture);
            }
        }
        
        public static string CertificateAuthorityViewModel_ImportCertificateAuthReplaceWarning_Pro {
            get {
                return ResourceManager.GetString("CertificateAuthorityViewModel_ImportCertificateAuthReplaceWarning_Pro", resourceCulture);
            }
        }
        
        public static string CertificateDetailsDialog_Field {
            get {
                return ResourceManager.GetString("CertificateDetailsDialog_Field", resourceCulture);
            }
        }
        
        public static string CertificateDetailsDialog_Value {
            get {
                return ResourceManager.GetString("CertificateDetailsDialog_Value", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_AuthenticationCaCertificate {
            get {
                return ResourceManager.GetString("CertificateDot1XView_AuthenticationCaCertificate", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_CommonName {
            get {
                return ResourceManager.GetString("CertificateDot1XView_CommonName", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_Custom {
            get {
                return ResourceManager.GetString("CertificateDot1XView_Custom", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_Custom2 {
            get {
                return ResourceManager.GetString("CertificateDot1XView_Custom2", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_DeviceEapIdentity {
            get {
                return ResourceManager.GetString("CertificateDot1XView_DeviceEapIdentity", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_DeviceHostName {
            get {
                return ResourceManager.GetString("CertificateDot1XView_DeviceHostName", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_DeviceIpAddress {
            get {
                return ResourceManager.GetString("CertificateDot1XView_DeviceIpAddress", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_DeviceMacAddress {
            get {
                return ResourceManager.GetString("CertificateDot1XView_DeviceMacAddress", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_EapIdentity {
            get {
                return ResourceManager.GetString("CertificateDot1XView_EapIdentity", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_EapolVersion {
            get {
                return ResourceManager.GetString("CertificateDot1XView_EapolVersion", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_Import {
            get {
                return ResourceManager.GetString("CertificateDot1XView_Import", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_ImportExistingCaCertificate {
            get {
                return ResourceManager.GetString("CertificateDot1XView_ImportExistingCaCertificate", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_InstalledCaCertificate {
            get {
                return ResourceManager.GetString("CertificateDot1XView_InstalledCaCertificate", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_RemoveCurrentCaCertificate {
            get {
                return ResourceManager.GetString("CertificateDot1XView_RemoveCurrentCaCertificate", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_VersionOne {
            get {
                return ResourceManager.GetString("CertificateDot1XView_VersionOne", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_VersionTwo {
            get {
                return ResourceManager.GetString("CertificateDot1XView_VersionTwo", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_View {
            get {
                return ResourceManager.GetString("CertificateDot1XView_View", resourceCulture);
            }
        }
        
        public static string CertificateDot1XView_ViewCertificateDetails {
            get {
                return ResourceManager.GetString("CertificateDot1XView_ViewCertificateDetails", resourceCulture);
            }
        }
        
        public static string CertificateHttpsView_CertificateAddressValidation {
            get {
                return ResourceManager.GetString("CertificateHttpsView_CertificateAddressValidation", resourceCulture);
            }
        }
        
        public static string CertificateHttpsView_DeviceCertificateValidation {
            get {
                return ResourceManager.GetString("CertificateHttpsView_DeviceCertificateValidation", resourceCulture);
            }
        }
        
        public static string CertificateInstall_SelectFileDialog_CA {
            get {
                return ResourceManager.GetString("CertificateInstall_SelectFileDialog_CA", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Button_Delete {
            get {
                return ResourceManager.GetString("CertificateManagement_Button_Delete", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Button_ExportCA {
            get {
                return ResourceManager.GetString("CertificateManagement_Button_ExportCA", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Button_GenerateCA {
            get {
                return ResourceManager.GetString("CertificateManagement_Button_GenerateCA", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Button_ImportCA {
            get {
                return ResourceManager.GetString("CertificateManagement_Button_ImportCA", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Button_ViewDetails {
            get {
                return ResourceManager.GetString("CertificateManagement_Button_ViewDetails", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CASettingsProgressRetrieving {
            get {
                return ResourceManager.GetString("CertificateManagement_CASettingsProgressRetrieving", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CASettingsProgressTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_CASettingsProgressTitle", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Certificate_Server_Feature_Moved {
            get {
                return ResourceManager.GetString("CertificateManagement_Certificate_Server_Feature_Moved", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Certificate_Server_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_Certificate_Server_Title", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityGenerationFailed {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityGenerationFailed", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityInvalid {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityInvalid", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityView_AcsIssueCertificateFilename {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityView_AcsIssueCertificateFilename", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityView_AcsSaveCertificateFilename {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityView_AcsSaveCertificateFilename", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityView_ExportCertError {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityView_ExportCertError", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityView_MainInstruction {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityView_MainInstruction", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityView_SaveCAFilename {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityView_SaveCAFilename", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityView_SaveCATitle {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityView_SaveCATitle", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityView_SaveFileError {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityView_SaveFileError", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityView_SaveIssuedCertTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityView_SaveIssuedCertTitle", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateAuthorityView_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateAuthorityView_Title", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateBeforeValidityPeriod {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateBeforeValidityPeriod", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateBeforeValidityPeriod_ToolTip {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateBeforeValidityPeriod_ToolTip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateDetailsTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateDetailsTitle", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateDot1XView_PropertyInstruction {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateDot1XView_PropertyInstruction", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateDot1XView_SettingsInstruction {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateDot1XView_SettingsInstruction", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateDot1XView_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateDot1XView_Title", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateErrorDlgTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateErrorDlgTitle", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateExpired {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateExpired", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateExpired_ToolTip {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateExpired_ToolTip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateFormatInvalid {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateFormatInvalid", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateHasNoPrivateKey {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateHasNoPrivateKey", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateHttpsView_CertificateAddressValidation {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateHttpsView_CertificateAddressValidation", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateHttpsView_IgnoreValidation_Pro {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateHttpsView_IgnoreValidation_Pro", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateHttpsView_IgnoreValidationWarning_Pro {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateHttpsView_IgnoreValidationWarning_Pro", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateHttpsView_SubTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateHttpsView_SubTitle", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateHttpsView_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateHttpsView_Title", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateIsAboutToExpire_ToolTip {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateIsAboutToExpire_ToolTip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateIsInvalid {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateIsInvalid", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateMiscView_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateMiscView_Title", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateSettingsView_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateSettingsView_Title", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateSettingsView_ToolTip {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateSettingsView_ToolTip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateType_CA {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateType_CA", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateType_ClientServer {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateType_ClientServer", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateView_CARequired {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateView_CARequired", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateView_FailedToApplyConfiguration {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateView_FailedToApplyConfiguration", resourceCulture);
            }
        }
        
        public static string CertificateManagement_CertificateView_FailedToFetchConfiguration {
            get {
                return ResourceManager.GetString("CertificateManagement_CertificateView_FailedToFetchConfiguration", resourceCulture);
            }
        }
        
        public static string CertificateManagement_ClientAuthentication {
            get {
                return ResourceManager.GetString("CertificateManagement_ClientAuthentication", resourceCulture);
            }
        }
        
        public static string CertificateManagement_ClientAuthentication_Tooltip {
            get {
                return ResourceManager.GetString("CertificateManagement_ClientAuthentication_Tooltip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_DeleteConfirmationText {
            get {
                return ResourceManager.GetString("CertificateManagement_DeleteConfirmationText", resourceCulture);
            }
        }
        
        public static string CertificateManagement_DeleteConfirmationTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_DeleteConfirmationTitle", resourceCulture);
            }
        }
        
        public static string CertificateManagement_DeleteProgress {
            get {
                return ResourceManager.GetString("CertificateManagement_DeleteProgress", resourceCulture);
            }
        }
        
        public static string CertificateManagement_DeleteUsedText {
            get {
                return ResourceManager.GetString("CertificateManagement_DeleteUsedText", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Dot1XCertificateInUseWarning {
            get {
                return ResourceManager.GetString("CertificateManagement_Dot1XCertificateInUseWarning", resourceCulture);
            }
        }
        
        public static string CertificateManagement_EnterEAPIdentity {
            get {
                return ResourceManager.GetString("CertificateManagement_EnterEAPIdentity", resourceCulture);
            }
        }
        
        public static string CertificateManagement_ExportIncludePrivateKey {
            get {
                return ResourceManager.GetString("CertificateManagement_ExportIncludePrivateKey", resourceCulture);
            }
        }
        
        public static string CertificateManagement_FailedToGetActiveCertificatesMessage {
            get {
                return ResourceManager.GetString("CertificateManagement_FailedToGetActiveCertificatesMessage", resourceCulture);
            }
        }
        
        public static string CertificateManagement_FailedToRetrieveData {
            get {
                return ResourceManager.GetString("CertificateManagement_FailedToRetrieveData", resourceCulture);
            }
        }
        
        public static string CertificateManagement_GenerateCACertificateProgress {
            get {
                return ResourceManager.GetString("CertificateManagement_GenerateCACertificateProgress", resourceCulture);
            }
        }
        
        public static string CertificateManagement_GetCertificateAuthorityPassphrase_NewTry_Message {
            get {
                return ResourceManager.GetString("CertificateManagement_GetCertificateAuthorityPassphrase_NewTry_Message", resourceCulture);
            }
        }
        
        public static string CertificateManagement_GetCertificateAuthorityPassphrase_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_GetCertificateAuthorityPassphrase_Title", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Hostname {
            get {
                return ResourceManager.GetString("CertificateManagement_Hostname", resourceCulture);
            }
        }
        
        public static string CertificateManagement_HttpsValidationStatusText {
            get {
                return ResourceManager.GetString("CertificateManagement_HttpsValidationStatusText", resourceCulture);
            }
        }
        
        public static string CertificateManagement_ImportCACertificateProgress {
            get {
                return ResourceManager.GetString("CertificateManagement_ImportCACertificateProgress", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IntermediateCAInvalidChain {
            get {
                return ResourceManager.GetString("CertificateManagement_IntermediateCAInvalidChain", resourceCulture);
            }
        }
        
        public static string CertificateManagement_InUse {
            get {
                return ResourceManager.GetString("CertificateManagement_InUse", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IpAddress {
            get {
                return ResourceManager.GetString("CertificateManagement_IpAddress", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssueCertificate_Button {
            get {
                return ResourceManager.GetString("CertificateManagement_IssueCertificate_Button", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssueCertificate_Failed {
            get {
                return ResourceManager.GetString("CertificateManagement_IssueCertificate_Failed", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssueCertificate_Progress {
            get {
                return ResourceManager.GetString("CertificateManagement_IssueCertificate_Progress", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssueCertificate_ProgressTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_IssueCertificate_ProgressTitle", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssueCertificate_Success {
            get {
                return ResourceManager.GetString("CertificateManagement_IssueCertificate_Success", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssueCertificate_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_IssueCertificate_Title", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssueCertificate_Tooltip {
            get {
                return ResourceManager.GetString("CertificateManagement_IssueCertificate_Tooltip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssueCertificate_ValidDays {
            get {
                return ResourceManager.GetString("CertificateManagement_IssueCertificate_ValidDays", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssueCertificate_ValidDays_Tooltip {
            get {
                return ResourceManager.GetString("CertificateManagement_IssueCertificate_ValidDays_Tooltip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssueCertificate_WindowTitle {
            get {
                return ResourceManager.GetString("CertificateManagement_IssueCertificate_WindowTitle", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssuedBy {
            get {
                return ResourceManager.GetString("CertificateManagement_IssuedBy", resourceCulture);
            }
        }
        
        public static string CertificateManagement_IssuedTo {
            get {
                return ResourceManager.GetString("CertificateManagement_IssuedTo", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Label_InstalledCA {
            get {
                return ResourceManager.GetString("CertificateManagement_Label_InstalledCA", resourceCulture);
            }
        }
        
        public static string CertificateManagement_MacAddress {
            get {
                return ResourceManager.GetString("CertificateManagement_MacAddress", resourceCulture);
            }
        }
        
        public static string CertificateManagement_MessageBoxTitle_Export_CA {
            get {
                return ResourceManager.GetString("CertificateManagement_MessageBoxTitle_Export_CA", resourceCulture);
            }
        }
        
        public static string CertificateManagement_Name {
            get {
                return ResourceManager.GetString("CertificateManagement_Name", resourceCulture);
            }
        }
        
        public static string CertificateManagement_PreInstall_BeforeValidityPeriod {
            get {
                return ResourceManager.GetString("CertificateManagement_PreInstall_BeforeValidityPeriod", resourceCulture);
            }
        }
        
        public static string CertificateManagement_PreInstall_Expired {
            get {
                return ResourceManager.GetString("CertificateManagement_PreInstall_Expired", resourceCulture);
            }
        }
        
        public static string CertificateManagement_PreInstall_InvalidCS {
            get {
                return ResourceManager.GetString("CertificateManagement_PreInstall_InvalidCS", resourceCulture);
            }
        }
        
        public static string CertificateManagement_PreInstall_InvalidFileFormat {
            get {
                return ResourceManager.GetString("CertificateManagement_PreInstall_InvalidFileFormat", resourceCulture);
            }
        }
        
        public static string CertificateManagement_PreInstall_WrongPassword {
            get {
                return ResourceManager.GetString("CertificateManagement_PreInstall_WrongPassword", resourceCulture);
            }
        }
        
        public static string CertificateManagement_PrivateKeyInaccessibleDueToWrongPassword {
            get {
                return ResourceManager.GetString("CertificateManagement_PrivateKeyInaccessibleDueToWrongPassword", resourceCulture);
            }
        }
        
        public static string CertificateManagement_PrivateKeyPassword_Colon {
            get {
                return ResourceManager.GetString("CertificateManagement_PrivateKeyPassword_Colon", resourceCulture);
            }
        }
        
        public static string CertificateManagement_PrivateKeyPassword_Tooltip {
            get {
                return ResourceManager.GetString("CertificateManagement_PrivateKeyPassword_Tooltip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_RetrieveCertificate {
            get {
                return ResourceManager.GetString("CertificateManagement_RetrieveCertificate", resourceCulture);
            }
        }
        
        public static string CertificateManagement_RetrieveCertificate_Failed {
            get {
                return ResourceManager.GetString("CertificateManagement_RetrieveCertificate_Failed", resourceCulture);
            }
        }
        
        public static string CertificateManagement_RetrieveCertificatesProgress {
            get {
                return ResourceManager.GetString("CertificateManagement_RetrieveCertificatesProgress", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SavePassphraseProgress_Message {
            get {
                return ResourceManager.GetString("CertificateManagement_SavePassphraseProgress_Message", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SavePassphraseProgress_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_SavePassphraseProgress_Title", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SavePassphraseWarningText {
            get {
                return ResourceManager.GetString("CertificateManagement_SavePassphraseWarningText", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SelectCA {
            get {
                return ResourceManager.GetString("CertificateManagement_SelectCA", resourceCulture);
            }
        }
        
        public static string CertificateManagement_ServerAuthentication {
            get {
                return ResourceManager.GetString("CertificateManagement_ServerAuthentication", resourceCulture);
            }
        }
        
        public static string CertificateManagement_ServerAuthentication_Tooltip {
            get {
                return ResourceManager.GetString("CertificateManagement_ServerAuthentication_Tooltip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SetPassphrase {
            get {
                return ResourceManager.GetString("CertificateManagement_SetPassphrase", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SetPassphraseResultDialog_AlreadyExists {
            get {
                return ResourceManager.GetString("CertificateManagement_SetPassphraseResultDialog_AlreadyExists", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SetPassphraseResultDialog_CertificateAuthorityValidationError {
            get {
                return ResourceManager.GetString("CertificateManagement_SetPassphraseResultDialog_CertificateAuthorityValidationError", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SetPassphraseResultDialog_Description {
            get {
                return ResourceManager.GetString("CertificateManagement_SetPassphraseResultDialog_Description", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SetPassphraseResultDialog_MissingCertificateAuthority {
            get {
                return ResourceManager.GetString("CertificateManagement_SetPassphraseResultDialog_MissingCertificateAuthority", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SetPassphraseResultDialog_Saved {
            get {
                return ResourceManager.GetString("CertificateManagement_SetPassphraseResultDialog_Saved", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SetPassphraseResultDialog_Title {
            get {
                return ResourceManager.GetString("CertificateManagement_SetPassphraseResultDialog_Title", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SetPassphraseResultDialog_UnknownError {
            get {
                return ResourceManager.GetString("CertificateManagement_SetPassphraseResultDialog_UnknownError", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SetPassphraseResultDialog_UnknownServer {
            get {
                return ResourceManager.GetString("CertificateManagement_SetPassphraseResultDialog_UnknownServer", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SubjectAlternativeNamesDns_Colon {
            get {
                return ResourceManager.GetString("CertificateManagement_SubjectAlternativeNamesDns_Colon", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SubjectAlternativeNamesDns_Tooltip {
            get {
                return ResourceManager.GetString("CertificateManagement_SubjectAlternativeNamesDns_Tooltip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SubjectAlternativeNamesIp_Colon {
            get {
                return ResourceManager.GetString("CertificateManagement_SubjectAlternativeNamesIp_Colon", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SubjectAlternativeNamesIp_Tooltip {
            get {
                return ResourceManager.GetString("CertificateManagement_SubjectAlternativeNamesIp_Tooltip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SubjectCommonName_Colon {
            get {
                return ResourceManager.GetString("CertificateManagement_SubjectCommonName_Colon", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SubjectCommonName_Tooltip {
            get {
                return ResourceManager.GetString("CertificateManagement_SubjectCommonName_Tooltip", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SubjectCountry_Colon {
            get {
                return ResourceManager.GetString("CertificateManagement_SubjectCountry_Colon", resourceCulture);
            }
        }
        
        public static string CertificateManagement_SubjectCountry_Tooltip {
            get {
                return ResourceManager.GetString("CertificateManagement_SubjectCountry_Tooltip", resourceCulture);
            }
        }
    }
}
