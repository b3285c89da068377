/*
 * One named configuration entry: method, path and content type as strings, with the content kept
 * as an unparsed JsonElement.
 */
using System.Text.Json;

namespace Client.Management.SetConfiguration.Private
{
    public class Configuration
    {
        public string Name { get; set; }
        public string Method { get; set; }
        public string Path { get; set; }
        public string ContentType { get; set; }
        public JsonElement Content { get; set; }
    }
}
