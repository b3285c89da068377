namespace Client.Properties {
    public partial class Resources {
        public static string SelectParameterListDiffControl_SelectRecommended {
            get {
                return ResourceManager.GetString("SelectParameterListDiffControl_SelectRecommended", resourceCulture);
            }
        }

        public static string CertificateWizard_ChooseCertificateType_CAInAdm {
            get {
                return ResourceManager.GetString("CertificateWizard_ChooseCertificateType_CAInAdm", resourceCulture);
            }
        }

        public static string CertificateWizard_ChooseCertificateType_GeneratedCA {
            get {
                return ResourceManager.GetString("CertificateWizard_ChooseCertificateType_GeneratedCA", resourceCulture);
            }
        }

        public static string CertificateWizard_ChooseCertificateType_ExternalCA {
            get {
                return ResourceManager.GetString("CertificateWizard_ChooseCertificateType_ExternalCA", resourceCulture);
            }
        }

        public static string SelectLicenseTypeControl_RegisterLicense {
            get {
                return ResourceManager.GetString("SelectLicenseTypeControl_RegisterLicense", resourceCulture);
            }
        }

        public static string SelectLicenseTypeControl_NoLicenseOrRegisterLater {
            get {
                return ResourceManager.GetString("SelectLicenseTypeControl_NoLicenseOrRegisterLater", resourceCulture);
            }
        }

        public static string GenerateCaWizard_Organization {
            get {
                return ResourceManager.GetString("GenerateCaWizard_Organization", resourceCulture);
            }
        }

        public static string GenerateCaWizard_Unit {
            get {
                return ResourceManager.GetString("GenerateCaWizard_Unit", resourceCulture);
            }
        }

        public static string GenerateCaWizard_Country {
            get {
                return ResourceManager.GetString("GenerateCaWizard_Country", resourceCulture);
            }
        }

        public static string GenerateCaWizard_City {
            get {
                return ResourceManager.GetString("GenerateCaWizard_City", resourceCulture);
            }
        }

        public static string GenerateCaWizard_Ocsp {
            get {
                return ResourceManager.GetString("GenerateCaWizard_Ocsp", resourceCulture);
            }
        }

        public static string GenerateCaWizard_Crl {
            get {
                return ResourceManager.GetString("GenerateCaWizard_Crl", resourceCulture);
            }
        }

        public static string GenerateCaWizard_EncryptionMethod {
            get {
                return ResourceManager.GetString("GenerateCaWizard_EncryptionMethod", resourceCulture);
            }
        }

        public static string GenerateCaWizard_Rsa4096 {
            get {
                return ResourceManager.GetString("GenerateCaWizard_Rsa4096", resourceCulture);
            }
        }

        public static string GenerateCaWizard_Rsa2048 {
            get {
                return ResourceManager.GetString("GenerateCaWizard_Rsa2048", resourceCulture);
            }
        }

        public static string DateTimeSettingsDialog_SyncWithNtp {
            get {
                return ResourceManager.GetString("DateTimeSettingsDialog_SyncWithNtp", resourceCulture);
            }
        }

        public static string DateTimeSettingsDialog_SetManually {
            get {
                return ResourceManager.GetString("DateTimeSettingsDialog_SetManually", resourceCulture);
            }
        }

        public static string DateTimeSettingsDialog_TimeZone {
            get {
                return ResourceManager.GetString("DateTimeSettingsDialog_TimeZone", resourceCulture);
            }
        }

        public static string DateTimeSettingsDialog_UseDst {
            get {
                return ResourceManager.GetString("DateTimeSettingsDialog_UseDst", resourceCulture);
            }
        }

        public static string SetConfigurationDialog_Path {
            get {
                return ResourceManager.GetString("SetConfigurationDialog_Path", resourceCulture);
            }
        }

        public static string SetConfigurationDialog_Content {
            get {
                return ResourceManager.GetString("SetConfigurationDialog_Content", resourceCulture);
            }
        }

        public static string SetConfigurationDialog_ContentType {
            get {
                return ResourceManager.GetString("SetConfigurationDialog_ContentType", resourceCulture);
            }
        }

        public static string SetConfigurationDialog_Post {
            get {
                return ResourceManager.GetString("SetConfigurationDialog_Post", resourceCulture);
            }
        }

        public static string FirmwareRollbackDialog_Message {
            get {
                return ResourceManager.GetString("FirmwareRollbackDialog_Message", resourceCulture);
            }
        }

        public static string DeleteDialog_InUse {
            get {
                return ResourceManager.GetString("DeleteDialog_InUse", resourceCulture);
            }
        }

        public static string CertificateOperationsDialog_Title {
            get {
                return ResourceManager.GetString("CertificateOperationsDialog_Title", resourceCulture);
            }
        }

        public static string CertificateAuthorityView_IssueCertificate {
            get {
                return ResourceManager.GetString("CertificateAuthorityView_IssueCertificate", resourceCulture);
            }
        }

        public static string CertificateAuthorityView_ValidDays {
            get {
                return ResourceManager.GetString("CertificateAuthorityView_ValidDays", resourceCulture);
            }
        }

        public static string CertificateStoreView_Backup {
            get {
                return ResourceManager.GetString("CertificateStoreView_Backup", resourceCulture);
            }
        }

        public static string CertificateStoreView_Select {
            get {
                return ResourceManager.GetString("CertificateStoreView_Select", resourceCulture);
            }
        }

        public static string CertificateStoreView_HttpsSigning {
            get {
                return ResourceManager.GetString("CertificateStoreView_HttpsSigning", resourceCulture);
            }
        }

        public static string CertificateStoreView_Dot1XSigning {
            get {
                return ResourceManager.GetString("CertificateStoreView_Dot1XSigning", resourceCulture);
            }
        }

        public static string CASettingsDialog_Manual {
            get {
                return ResourceManager.GetString("CASettingsDialog_Manual", resourceCulture);
            }
        }

        public static string CASettingsDialog_Intermediate {
            get {
                return ResourceManager.GetString("CASettingsDialog_Intermediate", resourceCulture);
            }
        }

        public static string CASettingsDialog_Root {
            get {
                return ResourceManager.GetString("CASettingsDialog_Root", resourceCulture);
            }
        }

        public static string CASettingsDialog_RememberPassPhrase {
            get {
                return ResourceManager.GetString("CASettingsDialog_RememberPassPhrase", resourceCulture);
            }
        }

    }
}
