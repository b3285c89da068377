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

    }
}
