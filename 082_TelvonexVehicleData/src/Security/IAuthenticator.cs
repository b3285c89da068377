/*
 * Contract that checks a single credentials string synchronously and answers with a bool.
 */
namespace Telvonex.Vehicle.Data.Security;

public interface IAuthenticator
{
    bool Authenticate(string credentials);
}
