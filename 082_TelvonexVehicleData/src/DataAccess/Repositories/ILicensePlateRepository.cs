namespace Telvonex.Vehicle.Data.DataAccess.Repositories;

public interface ILicensePlateRepository : IRepository<Model.LicensePlateEntity>
{
}
