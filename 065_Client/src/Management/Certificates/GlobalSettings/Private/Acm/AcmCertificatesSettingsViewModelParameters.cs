/*
 * Supplies the certificate-settings view-model parameters for builds marked with the AcmOnly
 * attribute, where IsBeta always reports false.
 */
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;

namespace Client.Management.Certificates.GlobalSettings.Private.Acm
{
    [AcmOnly]
    internal class AcmCertificatesSettingsViewModelParameters : ICertificatesSettingsViewModelParameters
    {
        public bool IsBeta()
        {
            return false;
        }
    }
}
