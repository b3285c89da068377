/*
 * Marker attribute with no members, applicable only to classes.
 */
using System;

namespace Client.Application.DiagnosticsReport.Private.Process
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ScreenshotInformationAttribute : Attribute
    {
    }
}
