/*
 * Finds a public instance method on a bridge object by name, ignoring case. It returns the method
 * only if System.Object does not declare it and it carries JsBridgeMethodAttribute. The caller
 * then checks that attribute's Permission. Each failure is logged and returns false with both
 * outputs null.
 */
using System;
using System.Reflection;
using Telvonex.Core.Logging;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Common;

internal class JsBridgeMethodResolver : IJsBridgeMethodResolver
{
    public bool TryResolveCallableMethod(object targetObject, string methodName, out MethodInfo? method, out JsBridgeMethodAttribute? attribute)
    {
        var targetTypeName = targetObject.GetType().Name;
        // IgnoreCase lets "send" match a method named Send. If several public methods share the
        // name, GetMethod throws AmbiguousMatchException, and the dispatcher reports that as
        // "InternalError".
        method = targetObject.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

        if (method is null)
        {
            Log.Warn($"JsBridgeMethodResolver: method '{methodName}' not found on '{targetTypeName}'.");
            attribute = null;
            return false;
        }

        // Rejects members such as ToString or GetType and gives them their own log message before
        // the attribute check.
        if (method.DeclaringType == typeof(object))
        {
            Log.Warn($"JsBridgeMethodResolver: blocked call to System.Object method '{methodName}' on '{targetTypeName}'.");
            method = null;
            attribute = null;
            return false;
        }

        attribute = method.GetCustomAttribute<JsBridgeMethodAttribute>();
        if (attribute is null)
        {
            Log.Warn($"JsBridgeMethodResolver: method '{methodName}' on '{targetTypeName}' is not annotated with [JsBridgeMethod].");
            method = null;
            return false;
        }

        return true;
    }
}
