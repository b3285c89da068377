using CA.Core.ApplicationSettings;

namespace AcsConfig.ApplicationSettings
{
    /// <summary>
    ///     WCF settings for ACS client (Config) application.
    /// </summary>
    public class WcfSettings : IWcfSettings
    {
        /// <summary>
        ///     Gets the product suffix.
        /// </summary>
        /// <value>
        ///     The product suffix.
        /// </value>
        public string ProductSuffix => "ACS";
    }
}
