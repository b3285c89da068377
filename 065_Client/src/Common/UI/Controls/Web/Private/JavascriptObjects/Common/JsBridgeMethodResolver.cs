/*
 * Looks up a public instance method on a target object by name, ignoring case. It accepts the
 * method only if System.Object does not declare it and it carries JsBridgeMethodAttribute. Each
 * rejection logs a warning and returns false with a null method. On success, both the method and
 * its attribute are handed back.
 */
using System.Reflection;
using Telvonex.Core.Logging;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;

internal class JsBridgeMethodResolver : IJsBridgeMethodResolver
{
    public bool TryResolveCallableMethod(object targetObject, string methodName, out MethodInfo method, out JsBridgeMethodAttribute attribute)
    {
        var typeName = targetObject.GetType().Name;
        // GetMethod throws AmbiguousMatchException when several public overloads share the name,
        // ignoring case, and nothing here catches it.
        method = targetObject.GetType().GetMethod(methodName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);

        if (method == null)
        {
            Log.Warn($"{nameof(JsBridgeMethodResolver)}: method '{methodName}' not found on '{typeName}'.");
            attribute = null;
            return false;
        }

        // This rejects public members such as ToString, Equals, GetHashCode and GetType, which
        // would otherwise match.
        if (method.DeclaringType == typeof(object))
        {
            Log.Warn($"{nameof(JsBridgeMethodResolver)}: blocked call to System.Object method '{methodName}' on '{typeName}'.");
            method = null;
            attribute = null;
            return false;
        }

        attribute = method.GetCustomAttribute<JsBridgeMethodAttribute>();
        if (attribute == null)
        {
            Log.Warn($"{nameof(JsBridgeMethodResolver)}: method '{methodName}' on '{typeName}' is not annotated with [JsBridgeMethod].");
            method = null;
            return false;
        }

        return true;
    }
}
