using Microsoft.AspNetCore.Authentication;

namespace Telvonex.Vehicle.Data.Handler;

public class AcsAuthSchemaOptions : AuthenticationSchemeOptions
{
}
