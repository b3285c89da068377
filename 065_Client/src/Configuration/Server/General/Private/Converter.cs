/*
 * Converts between the three-state status and booleans: Unknown maps to null, True to true, and
 * any other value to false.
 */
using System;

namespace Client.Configuration.Server.General.Private;

internal static class Converter
{
    public static bool? ToBoolean(TriStateBoolean status) => status == TriStateBoolean.Unknown ? null : status == TriStateBoolean.True;

    public static TriStateBoolean ToTriStateBoolean(bool value) => value == true ? TriStateBoolean.True : TriStateBoolean.False;
}
