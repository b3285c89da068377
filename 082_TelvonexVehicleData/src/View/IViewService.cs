/*
 * Single cancellable async query that returns the Views model.
 */
using Telvonex.Vehicle.Data.View.Model;

namespace Telvonex.Vehicle.Data.View;

public interface IViewService
{
    Task<Views> GetViewsAsync(CancellationToken ct);
}
