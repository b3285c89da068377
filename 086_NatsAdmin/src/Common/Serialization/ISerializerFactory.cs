/*
 * Creates a serializer bound to one file path and to source-generated JSON type metadata.
 */
namespace NatsAdmin.Common.Serialization;

public interface ISerializerFactory<T> where T : class
{
    ISerializer<T> CreateInstance(string filePath, System.Text.Json.Serialization.Metadata.JsonTypeInfo<T> typeInfo);
}
