namespace Client.Application.DiagnosticsReport.Private.Process
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    ///<summary>Use this interface to create a report of a server and report the status of the client</summary>
    public interface IServerReport
    {
        /// <summary>
        /// Opens the file dialog and saves the server diagnostics report
        /// </summary>
        /// <param name="owner">The associate view</param>
        /// <param name="serverId">The server server to get the report from</param>
        /// <param name="outputFilePath">The output file path to save the server report to</param>
        /// <param name="openFolder">True if the folder should be opened automatically</param>
        /// <param name="includeDB">True if database export should be included</param>
        void GetServerReport(IViewModelBase owner, ServerId serverId, string outputFilePath, bool openFolder, bool includeDB);

        /// <summary>
        /// Gets and displays the client configuration sheet
        /// </summary>
        /// <param name="owner">The associate view</param>
        /// <param name="outputFilePath">The output file path</param>
        /// <returns>True if the client configuration sheet was saved successfully</returns>
        bool GetClientConfigurationSheet(System.Windows.Window owner, string outputFilePath);

        /// <summary>
        /// Gets and displays a server configuration sheet
        /// </summary>
        /// <param name="owner">The associate view</param>
        /// <param name="serverId">The server id</param>
        /// <param name="outputFilePath">The output file path</param>
        /// <returns>True if the server configuration sheet was saved successfully</returns>
        bool GetServerConfigurationSheet(System.Windows.Window owner, ServerId serverId, string outputFilePath);
    }
}
