using System.Windows.Input;

namespace Client.Application.InstallationVerifier
{
    /// <summary>
    /// Opens the installation verifier dialog for one server.
    /// </summary>
    public interface IShowInstallationVerifierDialogCommand : ICommand
    {
    }
}
