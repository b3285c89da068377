using System.Reflection;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;

/// <summary>
/// Resolves a JS bridge method name to a callable managed method on a target object.
/// The bridge surface is exposed to web pages, so resolution must only accept methods explicitly
/// marked with <see cref="JsBridgeMethodAttribute"/> rather than any public method.
/// </summary>
internal interface IJsBridgeMethodResolver
{
    /// <summary>
    /// Returns false when no matching method exists; methods without JsBridgeMethodAttribute must
    /// never resolve.
    /// </summary>
    bool TryResolveCallableMethod(object targetObject, string methodName, out MethodInfo method, out JsBridgeMethodAttribute attribute);
}
