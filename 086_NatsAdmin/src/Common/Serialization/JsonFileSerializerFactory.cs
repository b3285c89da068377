using System.Text.Json.Serialization.Metadata;

namespace NatsAdmin.Common.Serialization;

public class JsonFileSerializerFactory<T> : ISerializerFactory<T> where T : class
{
    public ISerializer<T> CreateInstance(string filePath, JsonTypeInfo<T> typeInfo) => new JsonFileSerializer<T>(filePath, typeInfo);
}
