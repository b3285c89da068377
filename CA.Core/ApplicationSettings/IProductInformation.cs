namespace CA.Core.ApplicationSettings
{
    /// <summary>Names and version of the running product.</summary>
    public interface IProductInformation
    {
        string CompanyName { get; }

        string ProductName { get; }

        /// <summary>
        /// The product name as shown to the user (service control tray, messages).
        /// </summary>
        string ProductUIName { get; }

        /// <summary>
        /// The full product title as shown to the user (window and tray titles).
        /// </summary>
        string ProductUIFullName { get; }

        string ProductVersion { get; }

        string FileVersion { get; }

        string Copyright { get; }

        TelvonexProduct TelvonexProduct { get; }

        TelvonexProductType TelvonexProductType { get; }
    }
}
