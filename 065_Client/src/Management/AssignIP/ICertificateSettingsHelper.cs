namespace Client.Management.AssignIP;

using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.Certificates;

/// <summary>
/// Reads HTTPS settings from a server and shows a warning about address validation. The caller must
/// act on the returned result, since the dialog only asks for confirmation.
/// </summary>
public interface ICertificateSettingsHelper
{
    /// <summary>
    /// Gets the https settings.
    /// </summary>
    /// <param name="serverId">The server identifier.</param>
    /// <returns>HTTPS settings.</returns>
    Task<HttpsSettingsDto> GetHttpsSettingsAsync(ServerId serverId);

    /// <summary>
    /// Shows the address validation dialog if needed.
    /// </summary>
    /// <returns>The dialog result.</returns>
    MessageBoxResult ShowAddressValidationWarningDialog(Window owner, string caption);
}
