/*
 * Implements the checks the dispatcher runs on each incoming web message. Origin matching compares
 * scheme, host and port only. Permission checks read a named bool property of the user's cached
 * TotalUserPermissionsDto through reflection, with lookups memoized in a shared static cache.
 * Parsing enforces size limits and required fields, and it lets deep link messages through with
 * fewer checks.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Common.Cache.Permission;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Common;

[SingleInstance]
internal class WebMessageValidator : IWebMessageValidator
{
    /// <summary>
    /// Maximum length in characters for callId, method and target.
    /// </summary>
    private const int MaxFieldLength = 256;
    /// <summary>
    /// 8192 characters of the raw JSON string, checked before any deserialization.
    /// </summary>
    private const int MaxMessageLength = 8 * 1024;
    private static readonly JsonSerializerOptions DeserializerOptions = new()
    {
        PropertyNameCaseInsensitive = true
    };

    /// <summary>
    /// Static, so all instances share it. Names that are unknown or not bool are cached as null and
    /// keep failing without another reflection lookup.
    /// </summary>
    private static readonly ConcurrentDictionary<string, PropertyInfo?> PermissionPropertyCache = new();

    public bool IsOriginAllowed(string source, Uri allowedOrigin)
    {
        if (!Uri.TryCreate(source, UriKind.Absolute, out var sourceUri))
        {
            return false;
        }

        return string.Equals(sourceUri.Scheme, allowedOrigin.Scheme, StringComparison.OrdinalIgnoreCase)
            && string.Equals(sourceUri.Host, allowedOrigin.Host, StringComparison.OrdinalIgnoreCase)
            && sourceUri.Port == allowedOrigin.Port;
    }

    public bool HasRequiredPermission(string? permissionPropertyName, IUserPermissionsCacheService permissionsCacheService)
    {
        if (permissionPropertyName is null)
        {
            return true;
        }

        var totalPermissions = permissionsCacheService.TotalPermissions;
        // When no permissions are cached, every permission-guarded call is denied.
        if (totalPermissions is null)
        {
            return false;
        }

        var propertyInfo = PermissionPropertyCache.GetOrAdd(permissionPropertyName, name =>
        {
            // The lookup is case-sensitive and accepts only public instance bool properties. Under
            // contention GetOrAdd may run this more than once; the result is the same each time.
            var prop = typeof(TotalUserPermissionsDto).GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            return prop is not null && prop.PropertyType == typeof(bool) ? prop : null;
        });
        if (propertyInfo is null)
        {
            return false;
        }

        return (bool)propertyInfo.GetValue(totalPermissions)!;
    }

    public bool TryParseAndValidateMessage(string json, out WebMessage? message)
    {
        message = null;

        if (string.IsNullOrWhiteSpace(json))
        {
            Log.Warn("WebMessageValidator rejected message: null or empty.");
            return false;
        }

        if (json.Length > MaxMessageLength)
        {
            Log.Warn($"WebMessageValidator rejected message: length {json.Length} exceeds maximum {MaxMessageLength}.");
            return false;
        }

        try
        {
            // Property names match case-insensitively, so "CallId" also fills CallId. A JSON
            // literal null yields a null message, which is handled below.
            message = JsonSerializer.Deserialize<WebMessage>(json, DeserializerOptions);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"WebMessageValidator rejected message: deserialization failed. {ex.Message}");
            return false;
        }

        if (message is null)
        {
            Log.Warn("WebMessageValidator rejected message: deserialized to null.");
            return false;
        }

        // Deep links return before the callId, method and length checks; the dispatcher checks
        // their url itself.
        if (string.Equals(message.Type, WebMessage.DeepLinkType, StringComparison.Ordinal))
        {
            return true;
        }

        if (string.IsNullOrEmpty(message.CallId))
        {
            Log.Warn("WebMessageValidator rejected message: missing required field 'callId'.");
            message = null;
            return false;
        }

        if (string.IsNullOrEmpty(message.Method))
        {
            Log.Warn("WebMessageValidator rejected message: missing required field 'method'.");
            message = null;
            return false;
        }

        if (message.CallId.Length > MaxFieldLength)
        {
            Log.Warn($"WebMessageValidator rejected message: 'callId' length {message.CallId.Length} exceeds maximum {MaxFieldLength}.");
            message = null;
            return false;
        }

        if (message.Method.Length > MaxFieldLength)
        {
            Log.Warn($"WebMessageValidator rejected message: 'method' length {message.Method.Length} exceeds maximum {MaxFieldLength}.");
            message = null;
            return false;
        }

        // Target is optional here; when it is missing, the dispatcher replies "Unknown target."
        if (message.Target?.Length > MaxFieldLength)
        {
            Log.Warn($"WebMessageValidator rejected message: 'target' length {message.Target.Length} exceeds maximum {MaxFieldLength}.");
            message = null;
            return false;
        }

        return true;
    }
}
