/*
 * Declares one asynchronous operation that returns a bool, takes no arguments and accepts no
 * cancellation token.
 */
namespace Telvonex.Vehicle.Data.Security.AcsEndpointRegistration;

public interface IEndpointRegistrationService
{
    Task<bool> EnsureImageEndpointAddedAsync();
}
