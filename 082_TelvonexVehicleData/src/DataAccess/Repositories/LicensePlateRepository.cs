/*
 * Binds the license plate entity to the shared base repository, adding nothing beyond passing
 * through the context and cache.
 */
namespace Telvonex.Vehicle.Data.DataAccess.Repositories;

using Telvonex.Vehicle.Data.DataAccess.Model;
using Microsoft.Extensions.Caching.Memory;

public class LicensePlateRepository : Repository<LicensePlateEntity>, ILicensePlateRepository
{
    public LicensePlateRepository(VehicleDataContext vehicleDataContext, IMemoryCache memoryCache)
        : base(vehicleDataContext, memoryCache)
    {
    }
}
