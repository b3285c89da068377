using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.Common;

public static class StringExtensions
{
    internal static T FromJson<T>(this string value, Action<string, Exception> logHandler)
    {
        // Null or empty input returns default without calling the handler.
        if (string.IsNullOrEmpty(value)) return default;
        try
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
        catch (JsonException e)
        {
            // Only JsonException is caught; other exceptions propagate to the caller. The logged
            // message includes the full input text.
            logHandler.Invoke($"{nameof(FromJson)} Failed to serialize content: {value} with error: {e}", e);
            return default;
        }
    }

    /// <summary>
    /// Exceptions from opening or reading the file propagate; a file that deserializes to null
    /// yields a new T instead.
    /// </summary>
    internal static T FromJsonFile<T>(this string fileName) where T : new()
    {
        var jsonSerializer = new JsonSerializer
        {
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.Indented
        };
        using (var file = new StreamReader(fileName))
        using (var reader = new JsonTextReader(file))
        {
            return jsonSerializer.Deserialize<T>(reader) ?? new T();
        }
    }

    internal static void ToJson<T>(this T genericObject, string fileName)
    {
        var jsonSerializer = new JsonSerializer
        {
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.Indented
        };
        // StreamWriter overwrites an existing file rather than appending.
        using (var file = new StreamWriter(fileName))
        using (var writer = new JsonTextWriter(file))
        {
            jsonSerializer.Serialize(writer, genericObject);
        }
    }

    /// <summary>
    /// Unlike FromJson, every exception is caught and passed to the handler, and default is
    /// returned.
    /// </summary>
    internal static T FromXml<T>(this string value, Action<string, Exception> exceptionHandler)
    {
        if (string.IsNullOrEmpty(value)) return default;
        try
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using var reader = new StringReader(value);
            return (T)serializer.Deserialize(reader);
        }
        catch (Exception e)
        {
            exceptionHandler.Invoke($"{nameof(FromXml)} Failed to serialize content: {value} with error: {e}", e);
            return default;
        }
    }

    /// <summary>
    /// Checks if the URL is pointing to the local host, either as a loopback address
    /// or by matching one of the computer's IP addresses resolved through DNS.
    /// </summary>
    /// <param name="url">The URL to check.</param>
    /// <param name="logger">The logger used to report failures.</param>
    /// <returns>True if the URL references the local host; otherwise false.</returns>
    public static bool IsLocalhost<T>(this string url, ILogger<T> logger)
    {
        if (string.IsNullOrEmpty(url)) return false;

        try
        {
            var uri = new Uri(url);
            
            // Loopback hosts return early without a DNS lookup.
            if (uri.IsLoopback) return true;
            
            // Resolving the machine's own addresses can throw; the catch below turns that into
            // false.
            var localHostAddresses = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
            foreach (var addr in localHostAddresses)
            {
                // Exact match of the host against a local address string.
                if (string.Equals(uri.Host.Trim('[', ']'), addr.ToString(), StringComparison.OrdinalIgnoreCase)) return true;
            }
        }
        catch (Exception e)
        {
            logger.LogWarning(e, "Failed to check if url: " + url + " references the local host");
            return false;
        }

        return false;
    }

    /// <summary>
    /// Lower-cases everything after the first character, e.g. "aLLOW" becomes "Allow".
    /// </summary>
    public static string FirstCharToUpper(this string str) => string.IsNullOrEmpty(str) ? string.Empty : char.ToUpperInvariant(str[0]) + str[1..].ToLowerInvariant();

    /// <summary>
    /// Extracts the device ID number from the device ID string.
    /// </summary>
    /// <param name="deviceId">The device ID.</param>
    /// <param name="delimiter">The delimiter used to split the device ID string.</param>
    /// <param name="indexOfArrayToReturn">The index of the part of the device ID string to return.</param>
    /// <returns>The device ID number, or the original device ID string if the substring could not be found.</returns>
    internal static string GetDeviceIdNumber(this string deviceId, char delimiter, int indexOfArrayToReturn)
    {
        if (!string.IsNullOrEmpty(deviceId))
        {
            if (deviceId.Contains(delimiter))
            {
                // Example: "a-12" with delimiter '-' and index 1 gives "12"; an index past the
                // parts returns the input unchanged.
                var parts = deviceId.Split(delimiter, StringSplitOptions.None);
                if (parts.Length > indexOfArrayToReturn)
                    return parts[indexOfArrayToReturn];
            }
        }
        return deviceId;
    }
}
