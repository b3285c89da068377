/*
 * Supplies "ACM" as the product suffix for IWcfSettings consumers.
 */
using CA.Core.ApplicationSettings;

namespace AcmConfig.ApplicationSettings
{
    public class AcmWcfSettings : IWcfSettings
    {
        public string ProductSuffix => "ACM";
    }
}
