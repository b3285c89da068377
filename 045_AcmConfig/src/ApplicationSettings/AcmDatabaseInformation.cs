using CA.Core.ApplicationSettings;

namespace AcmConfig.ApplicationSettings
{
    /// <summary>
    /// The ACM server's database is embedded (Firebird's server type 1, AcmServerDefaultValues.DatabaseServerType, with
    /// the .FDB files beside the server), so it runs in the server's own service, which is named after the product.
    /// </summary>
    public class AcmDatabaseInformation : IDatabaseInformation
    {
        private readonly IProductInformation productInformation;

        public AcmDatabaseInformation(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
        }

        public string DatabaseServiceName => productInformation.ProductName;
    }
}
