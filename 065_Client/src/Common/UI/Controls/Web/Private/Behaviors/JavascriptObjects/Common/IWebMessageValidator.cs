/*
 * Contract for the checks on incoming web messages: sender origin, per-method permission, and JSON
 * parsing with field validation.
 */
using System;
using Client.Common.Cache.Permission;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Common;

internal interface IWebMessageValidator
{
    bool IsOriginAllowed(string source, Uri allowedOrigin);
    bool HasRequiredPermission(string? permissionPropertyName, IUserPermissionsCacheService permissionsCacheService);
    bool TryParseAndValidateMessage(string json, out WebMessage? message);
}
