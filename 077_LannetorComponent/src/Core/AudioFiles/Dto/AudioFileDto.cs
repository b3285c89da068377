using System;
using System.ComponentModel.DataAnnotations;
using Lannetor.Component.Core.Cache.Dto;

namespace Lannetor.Component.Core.AudioFiles.Dto;

/// <summary>
/// Represents an audio file within an Telvonex Audio Manager Pro station server.
/// </summary>
public record AudioFileDto : IDtoType, IComparable<AudioFileDto>
{
    /* ------------------------------------------------------------
     * IComparable interface implementation
     * ------------------------------------------------------------ */

    /// <summary>
    /// Compares the current instance with another by name, ignoring case.
    /// </summary>
    /// <param name="other">The object to compare with the current object.</param>
    /// <returns>A value indicating the relative sort order of the two names.</returns>
    public int CompareTo(AudioFileDto? other)
    {
        // The comparison is ordinal and case-insensitive, so "intro" and "Intro" sort together
        // regardless of culture. A null other sorts before any non-null name.
        return string.Compare(Name, other?.Name, StringComparison.OrdinalIgnoreCase);
    }
    
    /* ------------------------------------------------------------
     * AudioFileDto members
     * ------------------------------------------------------------ */
    
    /// <summary>
    /// Gets or sets the length.
    /// </summary>
    /// <value>
    /// The length.
    /// </value>
    public required double Length { get; set; }
    
    /// <summary>
    /// Gets or sets the library, which has to be Announcements or Music.
    /// </summary>
    [RegularExpression("Announcements|Music")]
    public required string Library { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    public required string Name { get; set; }
    
    /// <summary>
    /// Gets or sets the path, which must not contain the name.
    /// </summary>
    /// <remarks>
    /// The path has to start with "/" and end with "/".
    /// </remarks>
    public required string Path { get; set; }

    /* ------------------------------------------------------------
     * DtoCacheType interface
     * ------------------------------------------------------------ */
    
    /// <summary>
    /// The ID of the audio file, which has to be unique within a station server.
    /// </summary>
    public required string Id { get; set; }

    /// <summary>
    /// Copies the values from the source file to the current instance.
    /// </summary>
    public bool CopyFrom(IDtoType other)
    {
        // Id is overwritten too, so this instance takes on the source's identity. A source of
        // another IDtoType type returns false and leaves this instance untouched.
        if (other is AudioFileDto source)
        {
            Id = source.Id;
            Length = source.Length;
            Library = source.Library;
            Name = source.Name;
            Path = source.Path;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks equality with another instance.
    /// </summary>
    public bool EqualsTo(IDtoType other)
    {
        if (other is not AudioFileDto source)
            return false;
        // Length uses Equals rather than ==, so two NaN lengths count as equal. Strings compare
        // ordinally and case-sensitively. This check is separate from the record's built-in value
        // equality.
        return Id == source.Id
               && Length.Equals(source.Length)
               && Library == source.Library
               && Name == source.Name
               && Path == source.Path;
    }

    /// <summary>
    /// Creates a deep copy.
    /// </summary>
    public IDtoType DeepCopy()
    {
        // All members are strings or a double, so copying the member values gives a fully
        // independent instance.
        return new AudioFileDto
        {
            Id = Id,
            Length = Length,
            Library = Library,
            Name = Name,
            Path = Path
        };
    }
    
    /// <inheritdoc />
    public override string ToString()
    {
        return $"{Id} : {Path}/{Name} ({Length}s)";
    }
}
