/*
 * Shows the first-trust certificate warning dialog. When the user accepts, it pins the
 * certificate's SHA-256 hash for two endpoints: the server's own and the matching endpoint of the
 * other protocol. Because of this, moving between Tcp and NetTcp does not bring the warning up
 * again. The other protocol's port is the original port plus or minus a TCP port offset, which is
 * read once from the server default values when the service is built. ShowErrorDialog shows a
 * plain OK error message box.
 */
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using Client.Common.UI.Dialogs;
using Client.Properties;
using System.Net;
using System.Windows;
using IViewModelBase = Telvonex.UI.Mvvm.IViewModelBase;
using IViewService = Telvonex.UI.Mvvm.IViewService;

namespace Client.Common.Certificates
{
    internal class CertificateDialogService : ICertificateDialogService
    {
        private readonly IViewService viewService;
        private readonly IClipboardService clipboardService;
        private readonly ICertificatePinningService certificatePinningService;
        /// <summary>
        /// The gap between a Tcp port and the matching NetTcp port. It is copied once here, so
        /// later changes to the defaults are not picked up.
        /// </summary>
        private readonly int tcpPortOffset;

        public CertificateDialogService(IViewService viewService, IClipboardService clipboardService, 
            ICertificatePinningService certificatePinningService, IServerDefaultValues serverDefaultValues)
        {
            this.viewService = viewService;
            this.clipboardService = clipboardService;
            this.certificatePinningService = certificatePinningService;
            tcpPortOffset = serverDefaultValues.DefaultRemotingTcpPortOffset;
        }

        public bool ShowAndProcessFirstTrustDialog(IViewModelBase viewModelBase, CertificateValidationDetails certificateValidationDetails)
        {
            Parameter.RequiresNotNull(certificateValidationDetails, nameof(certificateValidationDetails));
            Parameter.RequiresNotNull(certificateValidationDetails.DnsEndPoint, nameof(certificateValidationDetails.DnsEndPoint));
            // Sha256Hash is not checked here. AddOrReplaceCertificateForAllProtocols checks it,
            // but only after the user has already accepted.
            Parameter.RequiresNotNull(certificateValidationDetails.ServerCertificateId, nameof(certificateValidationDetails.ServerCertificateId));

            // Gives true only if the dialog result is exactly true.
            var warningMessageBoxResult = ShowCertificateWarningMessageBox(viewModelBase, viewService, clipboardService, certificateValidationDetails);
            if (warningMessageBoxResult)
            {
                AddOrReplaceCertificateForAllProtocols(certificateValidationDetails);
                return true;
            }

            return false;
        }
        
        public void AddOrReplaceCertificateForAllProtocols(CertificateValidationDetails certificateValidationDetails)
        {
            Parameter.RequiresNotNull(certificateValidationDetails, nameof(certificateValidationDetails));
            Parameter.RequiresNotNull(certificateValidationDetails.DnsEndPoint, nameof(certificateValidationDetails.DnsEndPoint));
            Parameter.RequiresNotNull(certificateValidationDetails.Sha256Hash, nameof(certificateValidationDetails.Sha256Hash));

            // The alternate endpoint is worked out before anything is written. An unknown protocol
            // therefore throws before either pin is stored.
            var alternateDnsEndPoint = GetDnsEndPointForAlternateProtocol(certificateValidationDetails);

            // Set the certificate for the DnsEndPoint and the alternate DnsEndPoint so that we do not get asked to 
            // accept it again when we switch between TCP and HTTPS
            certificatePinningService.AddOrReplace(certificateValidationDetails.DnsEndPoint, certificateValidationDetails.Sha256Hash);
            // Both pins use AddOrReplace, so accepting a changed certificate later overwrites the
            // earlier hash for both endpoints.
            certificatePinningService.AddOrReplace(alternateDnsEndPoint, certificateValidationDetails.Sha256Hash);

        }

        public void ShowErrorDialog(Telvonex.UI.Mvvm.IViewModelBase viewModelBase, string errorMessage, string telemetryString)
        {
            // Shows an OK-only box with the Hand icon and the Resources.Error title.
            viewService.ShowMessageBox(viewModelBase, errorMessage, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private DnsEndPoint GetDnsEndPointForAlternateProtocol(CertificateValidationDetails certificateValidationDetails)
        {
            int otherPort;
            var originalEndPoint = certificateValidationDetails.DnsEndPoint;
            // Example with an offset of 2: a Tcp endpoint on port 5000 maps to 5002, and a NetTcp
            // endpoint on 5002 maps back to 5000.
            switch (certificateValidationDetails.ProtocolType) // Switching protocol
            {
                case ProtocolType.Tcp:
                    otherPort = originalEndPoint.Port + tcpPortOffset;
                    break;
                case ProtocolType.NetTcp:
                    otherPort = originalEndPoint.Port - tcpPortOffset;
                    break;
                default:
                    // Any ProtocolType other than Tcp or NetTcp fails here.
                    throw Asserter.FailException(@"Unmatched enum");
            }

            // Only the port changes. The host is kept as it is.
            return new DnsEndPoint(certificateValidationDetails.DnsEndPoint.Host, otherPort);
        }

        private static bool ShowCertificateWarningMessageBox(IViewModelBase hostViewModel, IViewService viewService, 
            IClipboardService clipboardService, CertificateValidationDetails certificateValidationDetails)
        {
            var viewModel = new CertificateValidationWarningDialogViewModel(viewService, clipboardService,
                certificateValidationDetails.EndPointName,
                certificateValidationDetails.ServerCertificateId);

            var acceptDialogResult = viewService.ShowDialog<CertificateValidationWarningDialog>(hostViewModel, viewModel);
            // ShowDialog returns a nullable bool, so null and false both become false.
            return acceptDialogResult == true;
        }
    }
}
