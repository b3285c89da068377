/*
 * Contract for finding a public method that web content may call, with its bridge attribute.
 */
using System.Reflection;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Common;

internal interface IJsBridgeMethodResolver
{
    bool TryResolveCallableMethod(object targetObject, string methodName, out MethodInfo? method, out JsBridgeMethodAttribute? attribute);
}
