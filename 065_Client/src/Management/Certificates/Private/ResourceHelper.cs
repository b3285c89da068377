/*
 * Maps a certificate type to the localized title of its install dialog. Client, Server and
 * ClientServer each return their own title resource, for example ClientServer returns the
 * client-server install title. Every other value throws through Asserter, and the message includes
 * the type.
 */
using Telvonex.Core.Contracts;
using Client.Management.Certificates.Private;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;


namespace Client.Management.Certificates.Private
{
  public static class ResourceHelper
  {
    public static string GetInstallTitle(CertificateTypeDto certificateType)
    {
      switch (certificateType)
      {
        case CertificateTypeDto.Client:
          return Resources.CertificateManagement_InstallClientTitle;
        case CertificateTypeDto.Server:
          return Resources.CertificateManagement_InstallServerTitle;
        case CertificateTypeDto.ClientServer:
          return Resources.CertificateManagement_InstallClientServerTitle;
        default:
          throw Asserter.FailException("Invalid certificate type:{0}", certificateType);
      }
    }
  }
}
