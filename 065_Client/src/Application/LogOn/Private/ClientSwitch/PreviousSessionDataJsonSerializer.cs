/*
 * Writes PreviousSessionData to a new temporary file as JSON with Json.NET and reads it back,
 * reporting success through a bool and the out value. Only IO errors, JSON reader errors and, when
 * reading, access errors are caught and turned into false; every other exception propagates to the
 * caller.
 */
using Telvonex.Core.Logging;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    public class PreviousSessionDataJsonSerializer : IPreviousSessionDataJsonSerializer
    {
        public bool TryWriteToFile(PreviousSessionData previousSessionData, out string? path)
        {
            var jsonSerializer = new JsonSerializer();
            // GetTempFileName creates an empty file and returns its path. It runs outside the try,
            // so an IOException it raises propagates instead of returning false.
            path = Path.GetTempFileName();
            try
            {
                using var file = new StreamWriter(path);
                using var writer = new JsonTextWriter(file);
                jsonSerializer.Serialize(writer, previousSessionData);
            }
            catch (IOException ex)
            {
                Log.Warn($"Could not write to file, {ex}");
                // The path is cleared so that a failed write never hands back a path to a partly
                // written file.
                path = null;
                return false;
            }

            return true;
        }

        public bool TryReadFromFile(string filePath, out PreviousSessionData? previousSessionData)
        {
            var jsonSerializer = new JsonSerializer();
            previousSessionData = null;
            try
            {
                using var file = new StreamReader(filePath);
                using var reader = new JsonTextReader(file);
                // JSON content of null leaves previousSessionData null while the method still
                // returns true.
                previousSessionData = jsonSerializer.Deserialize<PreviousSessionData>(reader);
            }
            catch (IOException ex)
            {
                Log.Warn($"Could not read file: {filePath}, {ex}");
                return false;
            }
            catch (JsonReaderException ex)
            {
                Log.Warn($"Could not deserialize file: {filePath}, {ex}");
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Warn($"Could not read file: {filePath}, {ex}");
                return false;
            }

            return true;
        }
    }
}
