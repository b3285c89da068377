/*
 * Supplies the HTTPS view-model parameters for builds marked with the AcmOnly attribute, where the
 * common-name setting is always reported as visible.
 */
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;

namespace Client.Management.Certificates.GlobalSettings.Https.Private.Acm
{
    [AcmOnly]
    public class AcmCertificateHttpsViewModelParameters : ICertificateHttpsViewModelParameters
    {
        public bool IsCommonNameSettingVisible()
        {
            return true;
        }
    }
}
