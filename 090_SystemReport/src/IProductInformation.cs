namespace SystemReport
{
    /// <summary>
    /// Interface provide some product information.
    /// </summary>
    public interface IProductInformation
    {
        /// <summary>
        /// Gets the default report filename prefix.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        string DefaultReportPrefix { get; }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        /// <value>
        /// The name of the product.
        /// </value>
        string ProductName { get; }

        /// <summary>
        /// Gets the registry application value, used for database connection.
        /// </summary>
        string RegistryApplicationValue { get; }

        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        string ServiceName { get; }

        /// <summary>
        /// Gets the path for database file.
        /// </summary>
        string DatabaseFilePath { get; }

        /// <summary>
        /// Gets the server registry path.
        /// </summary>
        string ServerRegistryPath { get; }

        /// <summary>
        /// Gets the installed product version.
        /// </summary>
        string InstalledVersion { get; }
    }
}
