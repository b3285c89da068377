namespace Client.Configuration.Devices.Certificate.Private
{
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common;

    /// <summary>
    /// Interface for CredentialsVerifierFacadeCaller
    /// </summary>
    public interface ICredentialsVerifierFacadeCaller
    {
        /// <summary>
        /// Returns true if credentials are valid
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <param name="deviceId">The Device ID</param>
        /// <returns>Task containing a bool</returns>
        Task<bool> AreCredentialsValidAsync(IViewModelBase owner, IdDto deviceId);
    }
}
