using System.Security.Cryptography.X509Certificates;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Inventory
{
    //this should be kept in sync with the coresponding enum in remote api
    public enum CertificateType
    {
        Client = 0,
        Server = 1,
        Unknown = 2,
        CA = 3,
        UnknownCA = 4
    }
}
