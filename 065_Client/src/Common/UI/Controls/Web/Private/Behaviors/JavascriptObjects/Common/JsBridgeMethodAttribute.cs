/*
 * Marks a method as callable from web content; Permission names the required permission, and null
 * means no permission is required.
 */
using System;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Common;

[AttributeUsage(AttributeTargets.Method)]
internal sealed class JsBridgeMethodAttribute : Attribute
{
    public string? Permission { get; set; }
}
