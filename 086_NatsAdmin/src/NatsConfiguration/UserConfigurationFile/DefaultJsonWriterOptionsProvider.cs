/*
 * Provides one shared JsonWriterOptions with indented output and relaxed escaping that leaves
 * HTML-sensitive and non-ASCII characters unescaped.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile;

internal static class DefaultJsonWriterOptionsProvider
{
    public static JsonWriterOptions Options { get; } = new JsonWriterOptions()
    {
        Indented = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };
}
