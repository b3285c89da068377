namespace ServiceControl.Properties {
    /// <summary>
    ///   Represents strongly typed string resources, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ServiceControl.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ACS_MissingFiles_FaultedState {
            get {
                return ResourceManager.GetString("ACS_MissingFiles_FaultedState", resourceCulture);
            }
        }
        
        public static string ACS_Notification_Error_Title {
            get {
                return ResourceManager.GetString("ACS_Notification_Error_Title", resourceCulture);
            }
        }
        
        public static string Certificate_Import_Message {
            get {
                return ResourceManager.GetString("Certificate_Import_Message", resourceCulture);
            }
        }
        
        public static string Certificate_Import_Title {
            get {
                return ResourceManager.GetString("Certificate_Import_Title", resourceCulture);
            }
        }
        
        public static string Certificate_ImportError {
            get {
                return ResourceManager.GetString("Certificate_ImportError", resourceCulture);
            }
        }
        
        public static string Certificate_ImportError_ExpiredCertificate {
            get {
                return ResourceManager.GetString("Certificate_ImportError_ExpiredCertificate", resourceCulture);
            }
        }
        
        public static string Certificate_ImportError_InvalidPassword {
            get {
                return ResourceManager.GetString("Certificate_ImportError_InvalidPassword", resourceCulture);
            }
        }
        
        public static string Certificate_ImportError_NotYetValidCertificate {
            get {
                return ResourceManager.GetString("Certificate_ImportError_NotYetValidCertificate", resourceCulture);
            }
        }
        
        public static string Certificate_ImportError_PathNotFound {
            get {
                return ResourceManager.GetString("Certificate_ImportError_PathNotFound", resourceCulture);
            }
        }
        
        public static string Certificate_ImportError_Unknown {
            get {
                return ResourceManager.GetString("Certificate_ImportError_Unknown", resourceCulture);
            }
        }
        
        public static string Certificate_ImportError_WeakKey {
            get {
                return ResourceManager.GetString("Certificate_ImportError_WeakKey", resourceCulture);
            }
        }
        
        public static string Certificate_PreviewError {
            get {
                return ResourceManager.GetString("Certificate_PreviewError", resourceCulture);
            }
        }
        
        public static string Certificate_PreviewError_Title {
            get {
                return ResourceManager.GetString("Certificate_PreviewError_Title", resourceCulture);
            }
        }
        
        public static string CertificateControl_AdminRightsNeeded {
            get {
                return ResourceManager.GetString("CertificateControl_AdminRightsNeeded", resourceCulture);
            }
        }
        
        public static string CertificateControl_CertificateId {
            get {
                return ResourceManager.GetString("CertificateControl_CertificateId", resourceCulture);
            }
        }
        
        public static string CertificateControl_CertificateName {
            get {
                return ResourceManager.GetString("CertificateControl_CertificateName", resourceCulture);
            }
        }
        
        public static string CertificateControl_CertificateValidTo {
            get {
                return ResourceManager.GetString("CertificateControl_CertificateValidTo", resourceCulture);
            }
        }
        
        public static string CertificateControl_CertificateWarningExpired {
            get {
                return ResourceManager.GetString("CertificateControl_CertificateWarningExpired", resourceCulture);
            }
        }
        
        public static string CertificateControl_CertificateWarningValidity {
            get {
                return ResourceManager.GetString("CertificateControl_CertificateWarningValidity", resourceCulture);
            }
        }
        
        public static string CertificateControl_CurrentCertificate {
            get {
                return ResourceManager.GetString("CertificateControl_CurrentCertificate", resourceCulture);
            }
        }
        
        public static string CertificateControl_ExportButton {
            get {
                return ResourceManager.GetString("CertificateControl_ExportButton", resourceCulture);
            }
        }
        
        public static string CertificateControl_GenerateButton {
            get {
                return ResourceManager.GetString("CertificateControl_GenerateButton", resourceCulture);
            }
        }
        
        public static string CertificateControl_ImportButton {
            get {
                return ResourceManager.GetString("CertificateControl_ImportButton", resourceCulture);
            }
        }
        
        public static string CertificateControl_InfoError {
            get {
                return ResourceManager.GetString("CertificateControl_InfoError", resourceCulture);
            }
        }
        
        public static string CertificateControl_Information {
            get {
                return ResourceManager.GetString("CertificateControl_Information", resourceCulture);
            }
        }
        
        public static string CertificateControl_LearnMoreLink {
            get {
                return ResourceManager.GetString("CertificateControl_LearnMoreLink", resourceCulture);
            }
        }
        
        public static string CertificateControl_RestartAsAdminButton {
            get {
                return ResourceManager.GetString("CertificateControl_RestartAsAdminButton", resourceCulture);
            }
        }
        
        public static string CertificateControl_Title {
            get {
                return ResourceManager.GetString("CertificateControl_Title", resourceCulture);
            }
        }
        
        public static string CertificateControl_ViewButton {
            get {
                return ResourceManager.GetString("CertificateControl_ViewButton", resourceCulture);
            }
        }
        
        public static string CertificateControlViewModel_GenerateCertificate_ProgressDialog_Error {
            get {
                return ResourceManager.GetString("CertificateControlViewModel_GenerateCertificate_ProgressDialog_Error", resourceCulture);
            }
        }
        
        public static string CertificateControlViewModel_GenerateCertificate_ProgressDialog_Message {
            get {
                return ResourceManager.GetString("CertificateControlViewModel_GenerateCertificate_ProgressDialog_Message", resourceCulture);
            }
        }
        
        public static string CertificateControlViewModel_GenerateCertificateConfirmation_Header {
            get {
                return ResourceManager.GetString("CertificateControlViewModel_GenerateCertificateConfirmation_Header", resourceCulture);
            }
        }
        
        public static string CertificateControlViewModel_GenerateCertificateConfirmation_Message {
            get {
                return ResourceManager.GetString("CertificateControlViewModel_GenerateCertificateConfirmation_Message", resourceCulture);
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
        
        public static string CertificateExpiration {
            get {
                return ResourceManager.GetString("CertificateExpiration", resourceCulture);
            }
        }
        
        public static string CertificateExpired {
            get {
                return ResourceManager.GetString("CertificateExpired", resourceCulture);
            }
        }
        
        public static string CertificateExportDialog_Error {
            get {
                return ResourceManager.GetString("CertificateExportDialog_Error", resourceCulture);
            }
        }
        
        public static string CertificateExportDialog_Location_Title {
            get {
                return ResourceManager.GetString("CertificateExportDialog_Location_Title", resourceCulture);
            }
        }
        
        public static string CertificateExportDialog_Success {
            get {
                return ResourceManager.GetString("CertificateExportDialog_Success", resourceCulture);
            }
        }
        
        public static string CertificateExportDialog_Title {
            get {
                return ResourceManager.GetString("CertificateExportDialog_Title", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_Browse {
            get {
                return ResourceManager.GetString("CertificateImportDialog_Browse", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_ButtonCancel {
            get {
                return ResourceManager.GetString("CertificateImportDialog_ButtonCancel", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_ButtonImport {
            get {
                return ResourceManager.GetString("CertificateImportDialog_ButtonImport", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_ButtonPreview {
            get {
                return ResourceManager.GetString("CertificateImportDialog_ButtonPreview", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_ImportCertificateConfirmation_Message {
            get {
                return ResourceManager.GetString("CertificateImportDialog_ImportCertificateConfirmation_Message", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_LabelCertificate {
            get {
                return ResourceManager.GetString("CertificateImportDialog_LabelCertificate", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_LabelKey {
            get {
                return ResourceManager.GetString("CertificateImportDialog_LabelKey", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_Password {
            get {
                return ResourceManager.GetString("CertificateImportDialog_Password", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_PathValidation_Tooltip {
            get {
                return ResourceManager.GetString("CertificateImportDialog_PathValidation_Tooltip", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_RadioButtonCertificate {
            get {
                return ResourceManager.GetString("CertificateImportDialog_RadioButtonCertificate", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_RadioButtonPFX {
            get {
                return ResourceManager.GetString("CertificateImportDialog_RadioButtonPFX", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_RestartServer {
            get {
                return ResourceManager.GetString("CertificateImportDialog_RestartServer", resourceCulture);
            }
        }
        
        public static string CertificateImportDialog_Title {
            get {
                return ResourceManager.GetString("CertificateImportDialog_Title", resourceCulture);
            }
        }
        
        public static string CertificateViewDialog_ErrorMessage {
            get {
                return ResourceManager.GetString("CertificateViewDialog_ErrorMessage", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        public static string Database_Run {
            get {
                return ResourceManager.GetString("Database_Run", resourceCulture);
            }
        }
        
        public static string DatabaseControl_BackupFolder {
            get {
                return ResourceManager.GetString("DatabaseControl_BackupFolder", resourceCulture);
            }
        }
        
        public static string DatabaseControl_DatabaseBackup {
            get {
                return ResourceManager.GetString("DatabaseControl_DatabaseBackup", resourceCulture);
            }
        }
        
        public static string DatabaseControl_DaysToKeep {
            get {
                return ResourceManager.GetString("DatabaseControl_DaysToKeep", resourceCulture);
            }
        }
        
        public static string DatabaseControl_DaysToKeep_ToolTip {
            get {
                return ResourceManager.GetString("DatabaseControl_DaysToKeep_ToolTip", resourceCulture);
            }
        }
        
        public static string DatabaseControl_UpgradeProgress {
            get {
                return ResourceManager.GetString("DatabaseControl_UpgradeProgress", resourceCulture);
            }
        }
        
        public static string DatabaseControl_UpgradeProgressHeader {
            get {
                return ResourceManager.GetString("DatabaseControl_UpgradeProgressHeader", resourceCulture);
            }
        }
        
        public static string DatabaseControl_UpgradeProgressViewDetails {
            get {
                return ResourceManager.GetString("DatabaseControl_UpgradeProgressViewDetails", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_BackupFileCreationFailed {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_BackupFileCreationFailed", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_BackupFolderCreationFailed {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_BackupFolderCreationFailed", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_CanceledByUser {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_CanceledByUser", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_CantConnectToTheDatabase {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_CantConnectToTheDatabase", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_CantFindTheDatabase {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_CantFindTheDatabase", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_CompressionFailed {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_CompressionFailed", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_DatabaseAccessFailed {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_DatabaseAccessFailed", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_DatabaseMaintenance {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_DatabaseMaintenance", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_DatabaseNotFound {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_DatabaseNotFound", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_MaintenanceCompletedSuccessfully {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_MaintenanceCompletedSuccessfully", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_MaintenanceCompletedSuccessfullyUsingDefaultBackupFolder {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_MaintenanceCompletedSuccessfullyUsingDefaultBackupFolder", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_MaintenanceFailed {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_MaintenanceFailed", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_MaintenanceJobFailed {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_MaintenanceJobFailed", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_MinimumDiskspaceMessage {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_MinimumDiskspaceMessage", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_RebuildFailed {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_RebuildFailed", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_RunQuestion {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_RunQuestion", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_SetDatabaseAccessModeFailed {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_SetDatabaseAccessModeFailed", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_StartingMaintenance {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_StartingMaintenance", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_StopServiceQuestion {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_StopServiceQuestion", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_Success {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_Success", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_SuccessByUsingDefaultBackupFolder {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_SuccessByUsingDefaultBackupFolder", resourceCulture);
            }
        }
        
        public static string DatabaseMaintainer_ValidationFailed {
            get {
                return ResourceManager.GetString("DatabaseMaintainer_ValidationFailed", resourceCulture);
            }
        }
        
        public static string DatabaseMaintenance_DatabaseMaintenance {
            get {
                return ResourceManager.GetString("DatabaseMaintenance_DatabaseMaintenance", resourceCulture);
            }
        }
        
        public static string DatabaseService_WillStopAcsServiceAswellQuestion {
            get {
                return ResourceManager.GetString("DatabaseService_WillStopAcsServiceAswellQuestion", resourceCulture);
            }
        }
        
        public static string ExportCertificatePrivateKeyDialog_ExcludeKey {
            get {
                return ResourceManager.GetString("ExportCertificatePrivateKeyDialog_ExcludeKey", resourceCulture);
            }
        }
        
        public static string ExportCertificatePrivateKeyDialog_IncludeKey {
            get {
                return ResourceManager.GetString("ExportCertificatePrivateKeyDialog_IncludeKey", resourceCulture);
            }
        }
        
        public static string ExportCertificatePrivateKeyDialog_info {
            get {
                return ResourceManager.GetString("ExportCertificatePrivateKeyDialog_info", resourceCulture);
            }
        }
        
        public static string FileFilter_AllFiles {
            get {
                return ResourceManager.GetString("FileFilter_AllFiles", resourceCulture);
            }
        }
        
        public static string FileFilter_CertificateFiles {
            get {
                return ResourceManager.GetString("FileFilter_CertificateFiles", resourceCulture);
            }
        }
        
        public static string FileFilter_KeyFiles {
            get {
                return ResourceManager.GetString("FileFilter_KeyFiles", resourceCulture);
            }
        }
        
        public static string FileFilter_PKCS12CertificateFiles {
            get {
                return ResourceManager.GetString("FileFilter_PKCS12CertificateFiles", resourceCulture);
            }
        }
        
        public static string GeneralControl_AllowChangesToFirewall {
            get {
                return ResourceManager.GetString("GeneralControl_AllowChangesToFirewall", resourceCulture);
            }
        }
        
        public static string GeneralControl_PortsRange {
            get {
                return ResourceManager.GetString("GeneralControl_PortsRange", resourceCulture);
            }
        }
        
        public static string GeneralControl_ReverseProxyPort {
            get {
                return ResourceManager.GetString("GeneralControl_ReverseProxyPort", resourceCulture);
            }
        }
        
        public static string GeneralControl_ServerName {
            get {
                return ResourceManager.GetString("GeneralControl_ServerName", resourceCulture);
            }
        }
        
        public static string GeneralControl_ServerSettings {
            get {
                return ResourceManager.GetString("GeneralControl_ServerSettings", resourceCulture);
            }
        }
        
        public static string GeneralControl_ViewFullPortList {
            get {
                return ResourceManager.GetString("GeneralControl_ViewFullPortList", resourceCulture);
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string Maintenance_CouldNotStartService {
            get {
                return ResourceManager.GetString("Maintenance_CouldNotStartService", resourceCulture);
            }
        }
        
        public static string Maintenance_CouldNotStopService {
            get {
                return ResourceManager.GetString("Maintenance_CouldNotStopService", resourceCulture);
            }
        }
        
        public static string Maintenance_ServiceSuccessfullyStarted {
            get {
                return ResourceManager.GetString("Maintenance_ServiceSuccessfullyStarted", resourceCulture);
            }
        }
        
        public static string Maintenance_ServiceSuccessfullyStopped {
            get {
                return ResourceManager.GetString("Maintenance_ServiceSuccessfullyStopped", resourceCulture);
            }
        }
        
        public static string Maintenance_StartingService {
            get {
                return ResourceManager.GetString("Maintenance_StartingService", resourceCulture);
            }
        }
        
        public static string Maintenance_StoppingService {
            get {
                return ResourceManager.GetString("Maintenance_StoppingService", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_AbortingMaintenance {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_AbortingMaintenance", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_CleaningUpDuplicatePrimaryKeys {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_CleaningUpDuplicatePrimaryKeys", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_CleaningUpDuplicatePrimaryKeysCompleted {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_CleaningUpDuplicatePrimaryKeysCompleted", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_CleaningUpForeignKeys {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_CleaningUpForeignKeys", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_CleanUpForeignKeysCompleted {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_CleanUpForeignKeysCompleted", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_CompressingDatabase {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_CompressingDatabase", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_CompressionCompleted {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_CompressionCompleted", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_CreateBackupFileCompleted {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_CreateBackupFileCompleted", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_CreatingBackupFile {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_CreatingBackupFile", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_DatabaseAccessFailed {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_DatabaseAccessFailed", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_FixingPotentialIssueCausedByPrimaryKeyCleanup {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_FixingPotentialIssueCausedByPrimaryKeyCleanup", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_FixingPotentialIssueCausedByPrimaryKeyCleanupCompleted {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_FixingPotentialIssueCausedByPrimaryKeyCleanupCompleted", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_ForeignKeyViolationsFound {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_ForeignKeyViolationsFound", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_InvalidFirmwareEntriesFound {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_InvalidFirmwareEntriesFound", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_PrimaryKeyViolationsFound {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_PrimaryKeyViolationsFound", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_RebuildCompleted {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_RebuildCompleted", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_RebuildingDatabase {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_RebuildingDatabase", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_RemovingCompressedFile {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_RemovingCompressedFile", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_SettingDatabaseOptions {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_SettingDatabaseOptions", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_SettingReadOnly {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_SettingReadOnly", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_SettingReadWrite {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_SettingReadWrite", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_ValidatingDatabase {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_ValidatingDatabase", resourceCulture);
            }
        }
        
        public static string MaintenanceProgressStep_ValidationCompleted {
            get {
                return ResourceManager.GetString("MaintenanceProgressStep_ValidationCompleted", resourceCulture);
            }
        }
        
        public static string Menu_Exit {
            get {
                return ResourceManager.GetString("Menu_Exit", resourceCulture);
            }
        }
        
        public static string Menu_Open {
            get {
                return ResourceManager.GetString("Menu_Open", resourceCulture);
            }
        }
        
        public static string Menu_Restart {
            get {
                return ResourceManager.GetString("Menu_Restart", resourceCulture);
            }
        }
        
        public static string Menu_Start {
            get {
                return ResourceManager.GetString("Menu_Start", resourceCulture);
            }
        }
        
        public static string Menu_Stop {
            get {
                return ResourceManager.GetString("Menu_Stop", resourceCulture);
            }
        }

        public static string NetworkLogging_FileDialogTitle {
            get {
                return ResourceManager.GetString("NetworkLogging_FileDialogTitle", resourceCulture);
            }
        }

        public static string NetworkLogging_Start {
            get {
                return ResourceManager.GetString("NetworkLogging_Start", resourceCulture);
            }
        }

        public static string NetworkLogging_Stop {
            get {
                return ResourceManager.GetString("NetworkLogging_Stop", resourceCulture);
            }
        }
        
        public static string NotificationControl_ThisMightTakeSeveralMinutes {
            get {
                return ResourceManager.GetString("NotificationControl_ThisMightTakeSeveralMinutes", resourceCulture);
            }
        }
        
        public static string NotificationControl_ViewDetails {
            get {
                return ResourceManager.GetString("NotificationControl_ViewDetails", resourceCulture);
            }
        }
        
        public static string NotificationWindow_Title {
            get {
                return ResourceManager.GetString("NotificationWindow_Title", resourceCulture);
            }
        }
        
        public static string NotifyIcon_ToolTip_DatabaseBackup {
            get {
                return ResourceManager.GetString("NotifyIcon_ToolTip_DatabaseBackup", resourceCulture);
            }
        }
        
        public static string NotifyIcon_ToolTip_Upgrading {
            get {
                return ResourceManager.GetString("NotifyIcon_ToolTip_Upgrading", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string PortBlocked_Notification_Multiple_Body {
            get {
                return ResourceManager.GetString("PortBlocked_Notification_Multiple_Body", resourceCulture);
            }
        }
        
        public static string PortBlocked_Notification_Single_Body {
            get {
                return ResourceManager.GetString("PortBlocked_Notification_Single_Body", resourceCulture);
            }
        }
        
        public static string PortBlocked_Notification_Title {
            get {
                return ResourceManager.GetString("PortBlocked_Notification_Title", resourceCulture);
            }
        }

        public static string PreviewCertificateDialog_Title_Details {
            get {
                return ResourceManager.GetString("PreviewCertificateDialog_Title_Details", resourceCulture);
            }
        }

        public static string PreviewCertificateDialog_Title_Preview {
            get {
                return ResourceManager.GetString("PreviewCertificateDialog_Title_Preview", resourceCulture);
            }
        }

        public static string ReadableTimeSpan_Hours {
            get {
                return ResourceManager.GetString("ReadableTimeSpan_Hours", resourceCulture);
            }
        }
        
        public static string ReadableTimeSpan_LessThanMilliseconds {
            get {
                return ResourceManager.GetString("ReadableTimeSpan_LessThanMilliseconds", resourceCulture);
            }
        }
        
        public static string ReadableTimeSpan_Milliseconds {
            get {
                return ResourceManager.GetString("ReadableTimeSpan_Milliseconds", resourceCulture);
            }
        }
        
        public static string ReadableTimeSpan_Minutes {
            get {
                return ResourceManager.GetString("ReadableTimeSpan_Minutes", resourceCulture);
            }
        }
        
        public static string ReadableTimeSpan_OneHour {
            get {
                return ResourceManager.GetString("ReadableTimeSpan_OneHour", resourceCulture);
            }
        }
        
        public static string ReadableTimeSpan_OneMillisecond {
            get {
                return ResourceManager.GetString("ReadableTimeSpan_OneMillisecond", resourceCulture);
            }
        }
        
        public static string ReadableTimeSpan_OneMinute {
            get {
                return ResourceManager.GetString("ReadableTimeSpan_OneMinute", resourceCulture);
            }
        }
        
        public static string ReadableTimeSpan_OneSecond {
            get {
                return ResourceManager.GetString("ReadableTimeSpan_OneSecond", resourceCulture);
            }
        }
        
        public static string ReadableTimeSpan_Seconds {
            get {
                return ResourceManager.GetString("ReadableTimeSpan_Seconds", resourceCulture);
            }
        }
        
        public static string Reset_Ca_Error {
            get {
                return ResourceManager.GetString("Reset_Ca_Error", resourceCulture);
            }
        }
        
        public static string Restart_Error {
            get {
                return ResourceManager.GetString("Restart_Error", resourceCulture);
            }
        }
        
        public static string Save_Error {
            get {
                return ResourceManager.GetString("Save_Error", resourceCulture);
            }
        }
        
        public static string ServerCertificateAboutToExpire {
            get {
                return ResourceManager.GetString("ServerCertificateAboutToExpire", resourceCulture);
            }
        }
        
        public static string ServerCertificateHasExpired {
            get {
                return ResourceManager.GetString("ServerCertificateHasExpired", resourceCulture);
            }
        }
        
        public static string ServerCertificateIdCouldNotBeGenerated {
            get {
                return ResourceManager.GetString("ServerCertificateIdCouldNotBeGenerated", resourceCulture);
            }
        }
        
        public static string ServerCertificateNotValidYet {
            get {
                return ResourceManager.GetString("ServerCertificateNotValidYet", resourceCulture);
            }
        }
        
        public static string ServerStatusEvent_IncomingPortsBlocked {
            get {
                return ResourceManager.GetString("ServerStatusEvent_IncomingPortsBlocked", resourceCulture);
            }
        }
        
        public static string ServiceControlDialog_DefaultValues {
            get {
                return ResourceManager.GetString("ServiceControlDialog_DefaultValues", resourceCulture);
            }
        }
        
        public static string ServiceControlDialog_ModifySettings {
            get {
                return ResourceManager.GetString("ServiceControlDialog_ModifySettings", resourceCulture);
            }
        }
        
        public static string SettingsChanged_DatabaseServiceRestartRequired {
            get {
                return ResourceManager.GetString("SettingsChanged_DatabaseServiceRestartRequired", resourceCulture);
            }
        }
        
        public static string SettingsChanged_ServiceRestartRequired {
            get {
                return ResourceManager.GetString("SettingsChanged_ServiceRestartRequired", resourceCulture);
            }
        }
        
        public static string SingleInstanceApplication_ErrorMessage {
            get {
                return ResourceManager.GetString("SingleInstanceApplication_ErrorMessage", resourceCulture);
            }
        }
        
        public static string SingleInstanceApplication_ErrorTitle {
            get {
                return ResourceManager.GetString("SingleInstanceApplication_ErrorTitle", resourceCulture);
            }
        }
        
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string Start_Error {
            get {
                return ResourceManager.GetString("Start_Error", resourceCulture);
            }
        }
        
        public static string Status_ContinuePending {
            get {
                return ResourceManager.GetString("Status_ContinuePending", resourceCulture);
            }
        }
        
        public static string Status_Paused {
            get {
                return ResourceManager.GetString("Status_Paused", resourceCulture);
            }
        }
        
        public static string Status_PausePending {
            get {
                return ResourceManager.GetString("Status_PausePending", resourceCulture);
            }
        }
        
        public static string Status_Running {
            get {
                return ResourceManager.GetString("Status_Running", resourceCulture);
            }
        }
        
        public static string Status_StartPending {
            get {
                return ResourceManager.GetString("Status_StartPending", resourceCulture);
            }
        }
        
        public static string Status_Stopped {
            get {
                return ResourceManager.GetString("Status_Stopped", resourceCulture);
            }
        }
        
        public static string Status_StopPending {
            get {
                return ResourceManager.GetString("Status_StopPending", resourceCulture);
            }
        }
        
        public static string Status_Upgrading_ApplyingMigration {
            get {
                return ResourceManager.GetString("Status_Upgrading_ApplyingMigration", resourceCulture);
            }
        }
        
        public static string Status_Upgrading_BackingUpDatabases {
            get {
                return ResourceManager.GetString("Status_Upgrading_BackingUpDatabases", resourceCulture);
            }
        }
        
        public static string Status_Upgrading_Preparing {
            get {
                return ResourceManager.GetString("Status_Upgrading_Preparing", resourceCulture);
            }
        }
        
        public static string Status_Upgrading_Versions {
            get {
                return ResourceManager.GetString("Status_Upgrading_Versions", resourceCulture);
            }
        }
        
        public static string StatusControl_Database {
            get {
                return ResourceManager.GetString("StatusControl_Database", resourceCulture);
            }
        }
        
        public static string StatusControl_Restart {
            get {
                return ResourceManager.GetString("StatusControl_Restart", resourceCulture);
            }
        }
        
        public static string StatusControl_Server {
            get {
                return ResourceManager.GetString("StatusControl_Server", resourceCulture);
            }
        }
        
        public static string StatusControl_ServerStatus {
            get {
                return ResourceManager.GetString("StatusControl_ServerStatus", resourceCulture);
            }
        }
        
        public static string StatusControl_Start {
            get {
                return ResourceManager.GetString("StatusControl_Start", resourceCulture);
            }
        }
        
        public static string StatusControl_Status {
            get {
                return ResourceManager.GetString("StatusControl_Status", resourceCulture);
            }
        }
        
        public static string StatusControl_Stop {
            get {
                return ResourceManager.GetString("StatusControl_Stop", resourceCulture);
            }
        }
        
        public static string Stop_Error {
            get {
                return ResourceManager.GetString("Stop_Error", resourceCulture);
            }
        }
        
        public static string ToolsControl_CA_Reset_Dialog_Header {
            get {
                return ResourceManager.GetString("ToolsControl_CA_Reset_Dialog_Header", resourceCulture);
            }
        }
        
        public static string ToolsControl_CA_Reset_Dialog_Info {
            get {
                return ResourceManager.GetString("ToolsControl_CA_Reset_Dialog_Info", resourceCulture);
            }
        }
        
        public static string ToolsControl_CA_Reset_Header {
            get {
                return ResourceManager.GetString("ToolsControl_CA_Reset_Header", resourceCulture);
            }
        }
        
        public static string ToolsControl_CA_Reset_Text {
            get {
                return ResourceManager.GetString("ToolsControl_CA_Reset_Text", resourceCulture);
            }
        }
        
        public static string ToolsControl_DatabaseMaintainerHeader {
            get {
                return ResourceManager.GetString("ToolsControl_DatabaseMaintainerHeader", resourceCulture);
            }
        }
        
        public static string ToolsControl_DatabaseMaintenanceOperation {
            get {
                return ResourceManager.GetString("ToolsControl_DatabaseMaintenanceOperation", resourceCulture);
            }
        }
        
        public static string ToolsControl_DownloadAndInstall {
            get {
                return ResourceManager.GetString("ToolsControl_DownloadAndInstall", resourceCulture);
            }
        }

        public static string ToolsControl_NetworkLogging {
            get {
                return ResourceManager.GetString("ToolsControl_NetworkLogging", resourceCulture);
            }
        }

        public static string ToolsControl_NetworkLoggingHeader {
            get {
                return ResourceManager.GetString("ToolsControl_NetworkLoggingHeader", resourceCulture);
            }
        }

        public static string ToolsControl_PartialSystemReport {
            get {
                return ResourceManager.GetString("ToolsControl_PartialSystemReport", resourceCulture);
            }
        }
        
        public static string ToolsControl_Reset {
            get {
                return ResourceManager.GetString("ToolsControl_Reset", resourceCulture);
            }
        }
        
        public static string ToolsControl_Run {
            get {
                return ResourceManager.GetString("ToolsControl_Run", resourceCulture);
            }
        }
        
        public static string ToolsControl_SystemReportHeader {
            get {
                return ResourceManager.GetString("ToolsControl_SystemReportHeader", resourceCulture);
            }
        }
        
        public static string ToolsControl_ThirdParty {
            get {
                return ResourceManager.GetString("ToolsControl_ThirdParty", resourceCulture);
            }
        }
        
        public static string ToolsControl_Title {
            get {
                return ResourceManager.GetString("ToolsControl_Title", resourceCulture);
            }
        }
        
        public static string ToolsControl_ToEnableFeature {
            get {
                return ResourceManager.GetString("ToolsControl_ToEnableFeature", resourceCulture);
            }
        }
        
        public static string UnableToRetrieveServerCertificate {
            get {
                return ResourceManager.GetString("UnableToRetrieveServerCertificate", resourceCulture);
            }
        }
        
        public static string Unsupported_DatabaseStructure_Notification {
            get {
                return ResourceManager.GetString("Unsupported_DatabaseStructure_Notification", resourceCulture);
            }
        }
        
        public static string Unsupported_OnDisk_File {
            get {
                return ResourceManager.GetString("Unsupported_OnDisk_File", resourceCulture);
            }
        }
        
        public static string UpgradeProgressWindow_Error {
            get {
                return ResourceManager.GetString("UpgradeProgressWindow_Error", resourceCulture);
            }
        }
        
        public static string UpgradeProgressWindow_ListViewHeader_Database {
            get {
                return ResourceManager.GetString("UpgradeProgressWindow_ListViewHeader_Database", resourceCulture);
            }
        }
        
        public static string UpgradeProgressWindow_ListViewHeader_Duration {
            get {
                return ResourceManager.GetString("UpgradeProgressWindow_ListViewHeader_Duration", resourceCulture);
            }
        }
        
        public static string UpgradeProgressWindow_ListViewHeader_StartTime {
            get {
                return ResourceManager.GetString("UpgradeProgressWindow_ListViewHeader_StartTime", resourceCulture);
            }
        }
        
        public static string UpgradeProgressWindow_ListViewHeader_Status {
            get {
                return ResourceManager.GetString("UpgradeProgressWindow_ListViewHeader_Status", resourceCulture);
            }
        }
        
        public static string UpgradeProgressWindow_ListViewHeader_Task {
            get {
                return ResourceManager.GetString("UpgradeProgressWindow_ListViewHeader_Task", resourceCulture);
            }
        }
        
        public static string UpgradeProgressWindow_ListViewHeader_TotalRowCount {
            get {
                return ResourceManager.GetString("UpgradeProgressWindow_ListViewHeader_TotalRowCount", resourceCulture);
            }
        }
        
        public static string UpgradeProgressWindow_ReadMore {
            get {
                return ResourceManager.GetString("UpgradeProgressWindow_ReadMore", resourceCulture);
            }
        }
        
        public static string UpgradeProgressWindow_Title {
            get {
                return ResourceManager.GetString("UpgradeProgressWindow_Title", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_AlterTableOperation {
            get {
                return ResourceManager.GetString("UpgradeStatus_AlterTableOperation", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_BackingUpDatabases {
            get {
                return ResourceManager.GetString("UpgradeStatus_BackingUpDatabases", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_BeginUpgrade {
            get {
                return ResourceManager.GetString("UpgradeStatus_BeginUpgrade", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_Completed {
            get {
                return ResourceManager.GetString("UpgradeStatus_Completed", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_CreateTableOperation {
            get {
                return ResourceManager.GetString("UpgradeStatus_CreateTableOperation", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_DatabaseUpgradeFailed {
            get {
                return ResourceManager.GetString("UpgradeStatus_DatabaseUpgradeFailed", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_DeleteOperation {
            get {
                return ResourceManager.GetString("UpgradeStatus_DeleteOperation", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_DropTableOperation {
            get {
                return ResourceManager.GetString("UpgradeStatus_DropTableOperation", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_InitializationFailed {
            get {
                return ResourceManager.GetString("UpgradeStatus_InitializationFailed", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_InsertOperation {
            get {
                return ResourceManager.GetString("UpgradeStatus_InsertOperation", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_MigrationProgress {
            get {
                return ResourceManager.GetString("UpgradeStatus_MigrationProgress", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_MigrationStatus {
            get {
                return ResourceManager.GetString("UpgradeStatus_MigrationStatus", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_PreparingUpgrade {
            get {
                return ResourceManager.GetString("UpgradeStatus_PreparingUpgrade", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_UnsupportedDowngrade {
            get {
                return ResourceManager.GetString("UpgradeStatus_UnsupportedDowngrade", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_UnsupportedUpgrade {
            get {
                return ResourceManager.GetString("UpgradeStatus_UnsupportedUpgrade", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_UnsupportedUpgradeWithVersions {
            get {
                return ResourceManager.GetString("UpgradeStatus_UnsupportedUpgradeWithVersions", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_UpdateOperation {
            get {
                return ResourceManager.GetString("UpgradeStatus_UpdateOperation", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_UpgradeCompleted {
            get {
                return ResourceManager.GetString("UpgradeStatus_UpgradeCompleted", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_UpgradeProgress {
            get {
                return ResourceManager.GetString("UpgradeStatus_UpgradeProgress", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_UpgradeStatus {
            get {
                return ResourceManager.GetString("UpgradeStatus_UpgradeStatus", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_UpgradingDatabase {
            get {
                return ResourceManager.GetString("UpgradeStatus_UpgradingDatabase", resourceCulture);
            }
        }
        
        public static string UpgradeStatus_Working {
            get {
                return ResourceManager.GetString("UpgradeStatus_Working", resourceCulture);
            }
        }
        
        public static string UpgradeUnsupported_Downgrade_Message {
            get {
                return ResourceManager.GetString("UpgradeUnsupported_Downgrade_Message", resourceCulture);
            }
        }
        
        public static string UpgradeUnsupported_Downgrade_Notification {
            get {
                return ResourceManager.GetString("UpgradeUnsupported_Downgrade_Notification", resourceCulture);
            }
        }
        
        public static string UpgradeUnsupported_NoPath_Message {
            get {
                return ResourceManager.GetString("UpgradeUnsupported_NoPath_Message", resourceCulture);
            }
        }
        
        public static string UpgradeUnsupported_NoPath_Notification {
            get {
                return ResourceManager.GetString("UpgradeUnsupported_NoPath_Notification", resourceCulture);
            }
        }
        
        public static string UpgradeUnsupported_OldOrigin_Message {
            get {
                return ResourceManager.GetString("UpgradeUnsupported_OldOrigin_Message", resourceCulture);
            }
        }
        
        public static string UpgradeUnsupported_OldOrigin_Notification {
            get {
                return ResourceManager.GetString("UpgradeUnsupported_OldOrigin_Notification", resourceCulture);
            }
        }
        
        public static string Validation_DaysToKeepBackup {
            get {
                return ResourceManager.GetString("Validation_DaysToKeepBackup", resourceCulture);
            }
        }

        public static string Validation_NotEmptyPort {
            get {
                return ResourceManager.GetString("Validation_NotEmptyPort", resourceCulture);
            }
        }

        public static string Validation_NotEmptyServerName {
            get {
                return ResourceManager.GetString("Validation_NotEmptyServerName", resourceCulture);
            }
        }
        
        public static string Validation_Port {
            get {
                return ResourceManager.GetString("Validation_Port", resourceCulture);
            }
        }
    }
}
