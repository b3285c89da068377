using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.UserPermission;

namespace Telvonex.Vehicle.Data.Handler;

/// <summary>
/// Signs in the ACS user whose token comes as "Authorization: Bearer &lt;user token&gt;": the ACS
/// server's permission facade gives the user's permissions, which become the role (Admin when the
/// user may manage the system, Operator when recorded video is open to him, else Viewer) and a claim.
/// </summary>
public class AcsAuthenticationHandler(
    IOptionsMonitor<AcsAuthSchemaOptions> options,
    ILoggerFactory loggerFactory,
    UrlEncoder encoder,
    IUserPermissionService userPermissionService)
    : AuthenticationHandler<AcsAuthSchemaOptions>(options, loggerFactory, encoder)
{
    public const string UserPermissionsClaimType = "UserPermissions";
    public const string UserTokenClaimType = "UserToken";
    private const string BearerPrefix = "Bearer ";

    protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        string authorization = Request.Headers.Authorization.ToString();
        if (!authorization.StartsWith(BearerPrefix, StringComparison.OrdinalIgnoreCase))
        {
            return AuthenticateResult.NoResult();
        }

        var userToken = authorization[BearerPrefix.Length..].Trim();
        var permissions = await userPermissionService.GetUserPermissionsAsync(userToken, Context.RequestAborted);
        if (permissions == null)
        {
            return AuthenticateResult.Fail("The ACS server knows no user with this token.");
        }

        var role = permissions.CanManageSystem ? StringConstants.AdminRole
            : permissions.CanAccessRecordedVideo ? StringConstants.OperatorRole
            : StringConstants.ViewerRole;
        var identity = new ClaimsIdentity(
        [
            new Claim(ClaimTypes.Name, permissions.UserSid ?? string.Empty),
            new Claim(ClaimTypes.Role, role),
            new Claim(UserTokenClaimType, userToken),
            new Claim(UserPermissionsClaimType, JsonConvert.SerializeObject(permissions)),
        ], Scheme.Name);
        return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme.Name));
    }
}
