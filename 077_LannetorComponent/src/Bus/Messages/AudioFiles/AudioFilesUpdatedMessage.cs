/*
 * Reports audio file changes as three required lists of AudioFileDto: added, removed and updated
 * entries.
 */
using System.Collections.Generic;
using Lannetor.Component.Core.AudioFiles.Dto;

namespace Lannetor.Component.Bus.Messages.AudioFiles;

public class AudioFilesUpdatedMessage
{
    public required List<AudioFileDto> Added { get; init; }
    public required List<AudioFileDto> Removed { get; init; }
    public required List<AudioFileDto> Updated { get; init; }
}
