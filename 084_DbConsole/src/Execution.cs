/*
 * Holds one run identifier per process, a local timestamp to the millisecond. Identifier throws
 * until Initialize has run, and calling Initialize again replaces the value.
 */
using System;
using System.Globalization;

namespace DbConsole;

internal static class Execution {
    private static string? identifier;

    public static string Identifier => identifier ?? throw new InvalidOperationException("Execution not initialized");

    public static void Initialize() {
        // This format gives 17 digits that sort chronologically as plain text.
        identifier = DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
    }
}
