/*
 * Cancellable async contract to check whether the license plate component is installed, or to
 * uninstall it.
 */
namespace Telvonex.Vehicle.Data.Service.Component;

public interface IComponentService
{
    Task<bool> LicensePlateComponentIsInstalledAsync(CancellationToken ct);
    Task UninstallLicensePlateComponentAsync(CancellationToken ct);
}
