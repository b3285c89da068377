/*
 * Marks a method the bridge resolver will accept, with an optional permission string.
 */
using System;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;

[AttributeUsage(AttributeTargets.Method)]
internal sealed class JsBridgeMethodAttribute : Attribute
{
    public string Permission { get; set; }
}
