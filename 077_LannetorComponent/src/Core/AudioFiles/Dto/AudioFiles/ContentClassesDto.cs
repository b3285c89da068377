using System;
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.AudioFiles.Dto.AudioFiles;

/// <summary>
/// Represents a content class from the Telvonex Audio Manager Pro API.
/// </summary>
public class ContentClassesDto
{
    /// <summary>
    /// Gets or sets the ID of the content class.
    /// </summary>
    [JsonPropertyName("id")] 
    public required string Id { get; init; }

    /// <summary>
    /// Gets or sets the nice name of the content class.
    /// </summary>
    [JsonPropertyName("niceName")] 
    public required string NiceName { get; init; }
    
    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj">The object to compare with the current object.</param>
    /// <returns>
    /// <see langword="true"/> if the specified object is equal to the current object; otherwise, <see langword="false"/>.
    /// </returns>
    public override bool Equals(object? obj)
    {
        // Derived types also pass this check. Both fields must match exactly, ordinal and
        // case-sensitive.
        if (obj is not ContentClassesDto other)
            return false;
        
        return Id == other.Id &&
               NiceName == other.NiceName;
    }

    /// <summary>
    /// Serves as the default hash function for the <see cref="ContentClassesDto"/> class.
    /// </summary>
    /// <returns>A hash code for the current object.</returns>
    public override int GetHashCode()
    {
        // This hashes the same two fields that Equals compares, so equal instances share a hash
        // code. The init-only setters keep the hash stable once the object is built.
        return HashCode.Combine(Id, NiceName);
    }
}
