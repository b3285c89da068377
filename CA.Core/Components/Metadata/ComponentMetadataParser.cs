using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using CA.Core.Components.Metadata.Model;
using Telvonex.Core.Logging;

namespace CA.Core.Components.Metadata
{
    /// <summary>Reads a component folder's metadata.json; null when it is missing or unreadable.</summary>
    public class ComponentMetadataParser : IComponentMetadataParser
    {
        public const string MetadataFileName = "metadata.json";

        public ComponentMetadata ParseMetadata(DirectoryInfo componentDirectory)
        {
            var metadataFile = Path.Combine(componentDirectory.FullName, MetadataFileName);
            if (!File.Exists(metadataFile))
            {
                Log.Warn("No component metadata in {0}", componentDirectory.FullName);
                return null;
            }

            try
            {
                using (var stream = File.OpenRead(metadataFile))
                {
                    var metadata = (ComponentMetadata)new DataContractJsonSerializer(typeof(ComponentMetadata)).ReadObject(stream);
                    return string.IsNullOrEmpty(metadata?.Id) ? null : metadata;
                }
            }
            catch (Exception e) when (e is SerializationException || e is IOException)
            {
                Log.Warn("Unreadable component metadata {0}: {1}", metadataFile, e.Message);
                return null;
            }
        }
    }
}
