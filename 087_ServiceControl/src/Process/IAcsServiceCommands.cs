using System.Threading.Tasks;

namespace ServiceControl.Process
{
    /// <summary>
    /// Console commands for the product's own service (AcsServiceCommands).
    /// </summary>
    public interface IAcsServiceCommands : IServiceCommands
    {
        Task<ServiceCommandResult> ResetCertificateAuthorityAsync();
    }
}
