using CA.Core.ApplicationSettings;
using Client.Properties;
using System.Globalization;

namespace Client.Common
{
    internal class ProductNames : IProductNames
    {
        private readonly IProductInformation productInformation;

        /// <summary>
        /// Resolves product information from SettingsService. The internal constructor lets callers
        /// supply it directly.
        /// </summary>
        public ProductNames()
            : this(SettingsService.Get<IProductInformation>())
        {
        }

        internal ProductNames(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
        }

        /// <summary>
        /// Gets the client product name.
        /// </summary>
        /// <value>The client product name string.</value>
        public string ClientProductName
        {
            get { return productInformation.ProductUIName; }
        }

        /// <summary>
        /// Gets the server product name, based on client product name.
        /// </summary>
        /// <value>The server product name string.</value>
        public string ServerProductName
        {
            get
            {
                // The server name comes from a localized resource format, with the client UI name
                // as its argument. It is formatted with the current UI culture.
                return string.Format(CultureInfo.CurrentCulture, Resources.LogOnDialog_ServerType, productInformation.ProductUIName);
            }
        }
    }
}
