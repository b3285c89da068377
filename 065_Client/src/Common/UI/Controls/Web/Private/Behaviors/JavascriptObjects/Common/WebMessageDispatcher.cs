/*
 * Routes messages posted from a WebView2 page to annotated methods on registered host objects and
 * posts JSON replies back. Each message is checked against allowedUri and parsed by the validator.
 * It then either raises DeepLinkRequested or is resolved to a method, permission-checked, invoked
 * with JSON-decoded arguments, and answered with a reply echoing its callId. UpdateAllowedOrigin
 * can move the accepted origin as the page navigates. Each method call that reaches
 * InvokeMethodAsync is timed and reported to telemetry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Common.Cache.Permission;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;
using Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Telemetering;
using Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.UsbBridge;
using Microsoft.Web.WebView2.Core;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Common;

internal class WebMessageDispatcher
{
    /// <summary>
    /// Deep link URLs longer than this are dropped: 2048 characters pass and 2049 do not.
    /// </summary>
    private const int MaxDeepLinkLength = 2048;
    /// <summary>
    /// Used both to decode arguments and to encode replies. Nulls are omitted on write, so a
    /// successful call returning nothing serializes as {"callId":"7"}.
    /// </summary>
    private static readonly JsonSerializerOptions SerializerOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
    };

    /// <summary>
    /// Keyed by the constructor parameter name, so the only target is the exact string "usbBridge".
    /// The default comparer is case-sensitive, so "UsbBridge" gets "Unknown target."
    /// </summary>
    private readonly IReadOnlyDictionary<string, object> registeredObjects;
    private readonly IJsObjectsTelemetryService jsObjectsTelemetryService;
    private readonly IUserPermissionsCacheService userPermissionsCacheService;
    private readonly IWebMessageValidator webMessageValidator;
    private readonly IJsBridgeMethodResolver methodResolver;
    /// <summary>
    /// Volatile because UpdateAllowedOrigin can replace it while messages are being checked. Only
    /// non-null values are ever assigned, so the null-forgiving read in the handler holds.
    /// </summary>
    private volatile Uri? allowedUri;

    public event Action<string>? DeepLinkRequested;

    public WebMessageDispatcher(
        Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge.UsbBridge usbBridge,
        IJsObjectsTelemetryService jsObjectsTelemetryService,
        IUserPermissionsCacheService userPermissionsCacheService,
        IWebMessageValidator webMessageValidator,
        IJsBridgeMethodResolver methodResolver,
        string allowedOrigin)
    {
        Parameter.RequiresNotNullOrWhiteSpace(allowedOrigin);

        // Requiring an absolute URI guarantees IsOriginAllowed a scheme, host and port to compare.
        if (!Uri.TryCreate(allowedOrigin, UriKind.Absolute, out var parsedUri))
        {
            throw new ArgumentException($"allowedOrigin must be a valid absolute URI, got: '{allowedOrigin}'", nameof(allowedOrigin));
        }

        this.registeredObjects = new Dictionary<string, object>
        {
            [nameof(usbBridge)] = usbBridge
        };
        this.jsObjectsTelemetryService = jsObjectsTelemetryService;
        this.userPermissionsCacheService = userPermissionsCacheService;
        this.webMessageValidator = webMessageValidator;
        this.methodResolver = methodResolver;
        this.allowedUri = parsedUri;
    }

    public void UpdateAllowedOrigin(Uri? pageUri)
    {
        // Relative URIs, schemes other than http or https, and pages off the local proxy (not
        // loopback) keep the previous allowed origin.
        if (pageUri is null || !pageUri.IsAbsoluteUri)
        {
            return;
        }

        if (pageUri.Scheme != Uri.UriSchemeHttps && pageUri.Scheme != Uri.UriSchemeHttp)
        {
            return;
        }

        if (!pageUri.IsLoopback)
        {
            return;
        }

        // The whole page URI is stored, but IsOriginAllowed compares only its scheme, host and
        // port, so moving between paths of one origin has no effect on matching.
        allowedUri = pageUri;
    }

    public void HandleWebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs args)
    {
        if (sender is not CoreWebView2 coreWebView2)
        {
            Log.Warn("WebMessageDispatcher received event from unexpected sender type.");
            return;
        }

        // The async handler is not awaited, so the event returns at once. The continuation runs
        // only when the task faults, and it logs the exception so the failure is observed.
        _ = HandleWebMessageReceivedAsync(coreWebView2, args).ContinueWith(
            t => Log.Error($"Unhandled error in WebMessageDispatcher: {t.Exception}"),
            CancellationToken.None,
            TaskContinuationOptions.OnlyOnFaulted,
            TaskScheduler.Default);
    }

    private async Task HandleWebMessageReceivedAsync(CoreWebView2 coreWebView2, CoreWebView2WebMessageReceivedEventArgs e)
    {
        // Origin is checked first, so content from other origins is dropped with no parsing and no
        // reply.
        if (!webMessageValidator.IsOriginAllowed(e.Source, allowedUri!))
        {
            Log.Warn($"WebMessageDispatcher rejected message from non-matching origin: {e.Source}");
            return;
        }

        string messageAsString;
        try
        {
            messageAsString = e.TryGetWebMessageAsString();
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn("WebMessageDispatcher failed to get message string.");
            return;
        }

        // Messages recognised by WebContentClickMessage are dropped before JSON validation, with
        // no reply.
        if (WebContentClickMessage.IsMessage(messageAsString))
        {
            return;
        }

        // A rejected message leaves webMessage null, so there is no callId to answer and nothing
        // is posted back.
        if (!webMessageValidator.TryParseAndValidateMessage(messageAsString, out var webMessage))
        {
            return;
        }

        // The validator lets deep links through without callId or method, so they must branch off
        // before the target and method handling that relies on those fields.
        if (string.Equals(webMessage!.Type, WebMessage.DeepLinkType, StringComparison.Ordinal))
        {
            HandleDeepLinkMessage(webMessage);
            return;
        }

        // A null target becomes an empty key, which matches nothing and yields "Unknown target."
        if (!registeredObjects.TryGetValue(webMessage.Target ?? string.Empty, out var targetObject))
        {
            Log.Warn("WebMessageDispatcher could not find registered target.");
            PostErrorResponse(coreWebView2, webMessage.CallId, "Unknown target.");
            return;
        }

        await InvokeMethodAsync(coreWebView2, targetObject, webMessage);
    }

    private void HandleDeepLinkMessage(WebMessage message)
    {
        // Deep links get no reply. A missing, empty or over-long URL is only logged.
        if (string.IsNullOrEmpty(message.Url) || message.Url.Length > MaxDeepLinkLength)
        {
            Log.Warn("WebMessageDispatcher received a deep link message with a missing or oversized URL; ignoring.");
            return;
        }

        DeepLinkRequested?.Invoke(message.Url);
    }

    private async Task InvokeMethodAsync(CoreWebView2 coreWebView2, object targetObject, WebMessage message)
    {
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();
        Exception? capturedException = null;
        var objectNameOrType = targetObject.GetType().Name;

        try
        {
            // Method is non-null here because the validator rejects non-deep-link messages without
            // one. Returning from the try still runs the finally block, so a failed lookup is sent
            // to telemetry with no exception.
            if (!methodResolver.TryResolveCallableMethod(targetObject, message.Method!, out var method, out var attribute))
            {
                PostErrorResponse(coreWebView2, message.CallId, "Method not found.");
                return;
            }

            // Attribute is non-null whenever the resolver succeeds; a null Permission lets any
            // user call the method.
            if (!webMessageValidator.HasRequiredPermission(attribute!.Permission, userPermissionsCacheService))
            {
                Log.Warn($"WebMessageDispatcher: user lacks permission '{attribute.Permission}' for '{objectNameOrType}.{message.Method}'.");
                PostErrorResponse(coreWebView2, message.CallId, "AccessDenied");
                return;
            }

            var parameters = BuildParameters(method!, message.Args);

            // A synchronous throw from the target surfaces as TargetInvocationException and
            // becomes "InvocationError".
            object? result = method!.Invoke(targetObject, parameters);

            // Awaiting a faulted task rethrows the original exception rather than
            // TargetInvocationException. An async failure therefore lands in the general catch and
            // replies "InternalError".
            if (result is Task task)
            {
                await task.ConfigureAwait(false);
                // Task<T> exposes Result, while a plain Task has none, which gives null. A Task
                // from an async method can still expose a Result of the runtime's VoidTaskResult
                // type; IsVoidTaskResult filters that out so the reply carries no result.
                var resultProperty = task.GetType().GetProperty(nameof(Task<object>.Result), BindingFlags.Public | BindingFlags.Instance);
                result = resultProperty is not null && !IsVoidTaskResult(resultProperty.PropertyType)
                    ? resultProperty.GetValue(task)
                    : null;
            }

            var response = new WebMessageResponse
            {
                CallId = message.CallId,
                Result = result
            };

            // For CallId "7" and a result of true, this produces {"callId":"7","result":true}.
            var jsonResponse = JsonSerializer.Serialize(response, SerializerOptions);
            coreWebView2.PostWebMessageAsJson(jsonResponse);
        }
        catch (TargetInvocationException tie)
        {
            // The inner exception is kept because the reflection wrapper says nothing about the
            // actual failure; telemetry receives it too.
            capturedException = tie.InnerException ?? tie;
            Log.Warn($"WebMessageDispatcher invocation error for '{message.Target}.{message.Method}': {capturedException}");
            PostErrorResponse(coreWebView2, message.CallId, "InvocationError");
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            capturedException = ex;
            Log.Warn($"WebMessageDispatcher error for '{message.Target}.{message.Method}': {ex}");
            PostErrorResponse(coreWebView2, message.CallId, "InternalError");
        }
        finally
        {
            stopwatch.Stop();
            // Time spent awaiting an async result counts toward the 500 ms threshold. The duration
            // is cast to int for telemetry.
            if (stopwatch.ElapsedMilliseconds > 500)
            {
                Log.Warn($"Long method call {stopwatch.ElapsedMilliseconds} ms for {message.Method}");
            }
            jsObjectsTelemetryService.RegisterJsObjectMethodCall(objectNameOrType, message.Method ?? string.Empty, (int)stopwatch.ElapsedMilliseconds, capturedException);
        }
    }

    /// <summary>
    /// Sends the error text with the caller's callId, for example
    /// {"callId":"7","error":"AccessDenied"}.
    /// </summary>
    private static void PostErrorResponse(CoreWebView2 coreWebView2, string? callId, string errorMessage)
    {
        var response = new WebMessageResponse
        {
            CallId = callId,
            Error = errorMessage
        };
        var jsonResponse = JsonSerializer.Serialize(response, SerializerOptions);
        coreWebView2.PostWebMessageAsJson(jsonResponse);
    }

    /// <summary>
    /// Maps JSON arguments by position to the method's parameters. Missing trailing arguments take
    /// the parameter default or null, and extra arguments are ignored. For example, (string name,
    /// int count = 5) with args ["a"] gives ["a", 5]. A null for a value-type parameter without a
    /// default is passed by reflection as that type's zero value. A JSON value that does not fit
    /// its parameter type throws, which gives "InternalError".
    /// </summary>
    private static object?[] BuildParameters(MethodInfo method, JsonElement[]? args)
    {
        var paramInfos = method.GetParameters();
        if (paramInfos.Length == 0)
        {
            return [];
        }

        var values = new object?[paramInfos.Length];
        for (int i = 0; i < paramInfos.Length; i++)
        {
            if (args is null || i >= args.Length)
            {
                values[i] = paramInfos[i].HasDefaultValue ? paramInfos[i].DefaultValue : null;
                continue;
            }

            values[i] = JsonSerializer.Deserialize(args[i], paramInfos[i].ParameterType, SerializerOptions);
        }

        return values;
    }

    /// <summary>
    /// Matches the runtime's non-public VoidTaskResult struct by name, namespace and defining
    /// assembly, since typeof cannot name it.
    /// </summary>
    private static bool IsVoidTaskResult(Type resultType)
    {
        return resultType.IsValueType
            && string.Equals(resultType.Name, "VoidTaskResult", StringComparison.Ordinal)
            && string.Equals(resultType.Namespace, "System.Threading.Tasks", StringComparison.Ordinal)
            && resultType.Assembly == typeof(Task).Assembly;
    }

    /// <summary>
    /// With nulls omitted, a success carries callId and result, and a failure carries callId and
    /// error.
    /// </summary>
    private sealed class WebMessageResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("callId")]
        public string? CallId { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("result")]
        public object? Result { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("error")]
        public string? Error { get; set; }
    }
}
