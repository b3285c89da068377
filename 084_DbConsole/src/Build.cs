/*
 * Exposes one static read-only flag telling whether this is a debug build, initialized to false
 * here.
 */
using System.Diagnostics.CodeAnalysis;

namespace DbConsole
{
    internal static class Build
    {
        [SuppressMessage("Code Analysis", "CA1069:Enums values should not be duplicated", Justification = "Duplicate value of IsDebug is set in external tool.")]
        public static readonly bool IsDebug = false;
    }
}
