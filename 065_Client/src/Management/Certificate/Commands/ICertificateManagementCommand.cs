namespace Client.Management.Certificate.Commands
{
    using System;
    using System.Windows.Input;
    using Client.Management.Certificate.Management;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="CertificateManagementCommand"/>.
    /// </summary>
    public interface ICertificateManagementCommand : System.Windows.Input.ICommand
    {
    }
}
