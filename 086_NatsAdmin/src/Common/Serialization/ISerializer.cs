namespace NatsAdmin.Common.Serialization;

/// <summary>
/// No path is passed per call, so the instance fixes which file is read and written.
/// </summary>
public interface ISerializer<T>
{
    /// <summary>
    /// Deserialize data from a file.
    /// </summary>
    T Deserialize();

    /// <summary>
    /// Serialize data as json into a file.
    /// </summary>
    void Serialize(T obj);
}
