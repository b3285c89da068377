/*
 * Contract that validates a ProductsDto against the installed version and converts it into a
 * SystemUpdateCheckResult.
 */
using Client.Configuration.ConnectedServices.PribeVoUpdate.Private.Dtos;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private
{
    public interface IUpdateResponseValidationService
    {
        SystemUpdateCheckResult ValidateAndConvertToSystemUpdateCheckResult(ProductsDto productsDto, string installedVersion);
    }
}
