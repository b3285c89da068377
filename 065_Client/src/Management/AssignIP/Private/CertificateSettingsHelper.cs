/*
 * Provides the assign-IP dialog with two certificate-related services. It reads a server's HTTPS
 * settings through the certificate facade. It also shows a yes/no warning about certificate
 * address validation over a given owner window.
 */
using Telvonex.Core.Contracts;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.Certificates;
using Client.Properties;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.AssignIP.Private
{
    internal class CertificateSettingsHelper : ICertificateSettingsHelper
    {
        private readonly IViewService viewService;
        private readonly ICertificateFacade certificateFacade;

        public CertificateSettingsHelper(IViewService viewService, ICertificateFacade certificateFacade)
        {
            this.viewService = viewService;
            this.certificateFacade = certificateFacade;
        }

        public async Task<HttpsSettingsDto> GetHttpsSettingsAsync(ServerId serverId)
        {
            // The facade call goes as a lambda into CertificateTelemetryHelper.MakeApiCallAsync
            // together with the server id, and this method awaits and returns whatever that helper
            // yields.
            return await CertificateTelemetryHelper.MakeApiCallAsync(async () => await certificateFacade.GetHttpsSettingsAsync(serverId), serverId);
        }

        public MessageBoxResult ShowAddressValidationWarningDialog(Window owner, string caption)
        {
            // The owner is checked before any resource text is read, so a null owner fails here
            // rather than inside the message box call.
            Parameter.RequiresNotNull(owner);
            var redirectHttpsToHttpString = Resources.CertificateHttpsView_CertificateAddressValidation;
            var httpsSettingsString = Resources.HttpsSettings_Title;
            // The two resource titles become the first and second format arguments of the warning
            // text; invariant culture keeps formatting independent of the current thread culture.
            var warningMessage = string.Format(CultureInfo.InvariantCulture, Resources.SimpleAssignIPDialog_NameValidationWarning, redirectHttpsToHttpString, httpsSettingsString);
            return viewService.ShowMessageBox(owner, warningMessage, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
        }
    }
}
