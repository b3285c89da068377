namespace Client.Application.DiagnosticsReport
{
    using System.Windows;
    using Telvonex.UI.Mvvm;
    using Client.Application.DiagnosticsReport.Private.Process;

    ///<summary> Use this interface to provide diagnostics information about the client or a server </summary>
    public interface ICreateServerReport
    {
        /// <summary>
        /// Gets and displays the server configuration sheet including database
        /// </summary>
        /// <param name="owner">The associated view</param>
        /// <param name="fileNamePrefix">The file name prefix for the configuration sheet</param>
        void GetAndDisplayServerConfigurationSheet(System.Windows.Window owner, string fileNamePrefix);

        /// <summary>
        /// Gets and displays the client configuration sheet
        /// </summary>
        /// <param name="owner">The associated view</param>
        /// <param name="fileNamePrefix">The file name prefix for the configuration sheet</param>
        void GetAndDisplayClientConfigurationSheet(System.Windows.Window owner, string fileNamePrefix);

        /// <summary>
        /// Gets and saves the server report
        /// </summary>
        /// <param name="owner">The associated view</param>
        /// <param name="fileNamePrefix">The file name prefix for the server report</param>
        void GetAndSaveServerReport(IViewModelBase owner, string fileNamePrefix);
    }
}
