/*
 * Wraps a user token so it serializes as the JSON member UserToken.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.UserPermission.Model;

internal record UserPermissionRequest([JsonProperty("UserToken")] string UserToken);
