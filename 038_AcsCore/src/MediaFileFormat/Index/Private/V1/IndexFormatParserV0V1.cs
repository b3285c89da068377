using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using JetBrains.Annotations;

namespace AcsCore.MediaFileFormat.Index.Private.V1
{
  /// <summary>
  /// Reads index files of format version 0 or 1, a chain of section headers each pointing at a run
  /// of fixed-size frame headers. Call Initialize before StartTime, StopTime, Seek or Read.
  /// </summary>
  internal class IndexFormatParserV0V1 : IIndexFormatParser
  {
    /// <summary>
    /// A version 0 frame header is 8 bytes of ticks, 4 of format, 1 sync flag and 8 of index, which
    /// makes 21 bytes.
    /// </summary>
    private const long FrameHeaderSizeV0 = 21;
    /// <summary>
    /// Version 1 adds a 4-byte media size to the version 0 layout, so 21 + 4 = 25 bytes.
    /// </summary>
    private const long FrameHeaderSizeV1 = 25;
    private readonly BinaryReader reader;
    private IReadOnlyList<IndexSectionHeader> allSectionHeaders;
    private IndexSectionHeader currentSectionHeader;
    /// <summary>
    /// This tracks the stream offset by hand so frame offsets can be computed without querying the
    /// stream. GoTo must be the only way the stream is moved, or this value drifts.
    /// </summary>
    private long position;
    private bool isInitialized;
    /// <summary>
    /// This holds the last sync-point header seen per format. Seek uses it to resume inside a dirty
    /// section, and it is cleared whenever a new scan or section starts.
    /// </summary>
    private readonly Dictionary<MajorFormat, IndexFrameHeader> lastKnownGopPosition = new Dictionary<MajorFormat, IndexFrameHeader>();
    /// <summary>
    /// Where the header last read starts and the section it was read in, for ReadPrevious after a read moved to the
    /// next section.
    /// </summary>
    private long? latestFrameOffset;
    private IndexSectionHeader latestFrameSectionHeader;

    public IndexFormatParserV0V1(BinaryReader reader, uint version)
    {
      this.reader = reader;
      FormatVersion = version;
      position = reader.BaseStream.Position;
    }

    public uint[] SupportedFormatVersions => new uint[] { 0, 1 };

    public uint FormatVersion { get; }

    // After calling intialize, this can be start of first section, or dirty start time
    public DateTime StartTime => allSectionHeaders.First().StartTime;

    // After calling intialize, this is null or from last section
    public DateTime? StopTime
    {
      get
      {
        IndexSectionHeader lastSectionHeader = allSectionHeaders.Last();
        return lastSectionHeader.IsDirty ? null : (DateTime?)lastSectionHeader.StopTime;
      }
    }

    public IndexFrameHeader MediaTypeIndexHeader { get; private set; }

    /// <summary>
    /// This runs only once. It follows the section chain from the leading offset until an offset of
    /// zero or less, and it throws if no section is found.
    /// </summary>
    public void Initialize()
    {
      if (isInitialized)
      {
        return;
      }

      var sectionHeaders = new List<IndexSectionHeader>();
      long nextSectionHeaderOffset = reader.ReadInt64();
      while (nextSectionHeaderOffset > 0)
      {
        GoTo(nextSectionHeaderOffset);
        var header = new IndexSectionHeader();
        header.Read(reader, FormatVersion);
        sectionHeaders.Add(header);
        nextSectionHeaderOffset = header.NextSectionOffset;
      }

      if (sectionHeaders.Count == 0)
      {
        throw new ParseMediaException("Index file was empty");
      }

      allSectionHeaders = sectionHeaders;
      currentSectionHeader = sectionHeaders.First();
      GoTo(currentSectionHeader.FrameHeadersOffset);

      // This is set before InternalRead, which reads currentSectionHeader, so the first frame can
      // be read as the media type header.
      isInitialized = true;
      MediaTypeIndexHeader = InternalRead();

      // Doing this last since InternalRead changes the file position, and in the constructor we can't read everything in this method
      GoTo(currentSectionHeader.FrameHeadersOffset);
    }

    /// <summary>
    /// Returns false when the time falls outside the chosen section, or when the first matching
    /// sync point is already after the time. On success the stream is left just before the chosen
    /// frame, so the next Read returns it.
    /// </summary>
    public bool Seek(DateTime time, StartPosition startPosition, MajorFormat[] formatsToInclude)
    {
      var sectionForTime = TryFindSectionHeaderForTime(time);
      if (sectionForTime != null)
      {
        // Special handling if the current section is dirty and we seek a longer time than an earlier GOP
        // The problem is that sections becomes dirty after the time the writing of the video file began
        // but it remains dirty even after the clip is directly exported. The loop below is therefore
        // stopping at the beginning of the last section even though it actually is complete.
        if (sectionForTime == currentSectionHeader && TryGetLatestKnownGopFrameHeader(formatsToInclude, out var gopHeader) && time > gopHeader.Time)
        {
          GoTo(gopHeader.PreviousFrameOffset);
        }
        else
        {
          SetCurrentSectionHeader(sectionForTime);
        }
      }

      // A dirty section has no reliable stop time, so only its start time bounds the search.
      if (time < currentSectionHeader.StartTime || (time > currentSectionHeader.StopTime && !currentSectionHeader.IsDirty))
      {
        Log.Debug($"The search time {time:O} was outside the section interval (dirty = {currentSectionHeader.IsDirty}) {currentSectionHeader.StartTime:O} - {currentSectionHeader.StopTime:O}");
        return false;
      }

      lastKnownGopPosition.Clear();
      IndexFrameHeader seekTime = null;
      bool seekNextGOP = false;
      // Only when no video is requested can audio sync points alone become the seek target.
      bool isAudioOnly = !formatsToInclude.Contains(MajorFormat.Video);

      try
      {
        while (true)
        {
          // Read can cross into the next section, and at the end of the data it throws, which the
          // catch logs and rethrows.
          IndexFrameHeader header = Read();
          if (!formatsToInclude.Contains(header.MajorFormat))
          {
            continue;
          }

          if (header.IsSyncPoint)
          {
            lastKnownGopPosition[header.MajorFormat] = header;

            // With a non-exact start position, this stops at the first sync point after the time
            // and rewinds so that it is read next.
            if (seekNextGOP)
            {
              GoTo(header.PreviousFrameOffset);
              return true;
            }

            if (seekTime == null && header.Time > time)
            {
              // It is unlikely that we end up not finding a GOP section, but this might happen if the current section
              // is dirty.
              Log.Debug($"Found first frame header with time after search time");
              return false;
            }

            if (header.Time <= time)
            {
              // Take into account the the sync point here will always come before a frame, so the
              // last sync point will always be one that ends before the specified time
              // - This means we do not need 'break if greater than specified time' check after the if statement
              if (isAudioOnly)
              {
                // It is likely that we are filtering on audio only, here we have a special case for
                // when audio is not the first item in the file. We seek for the audio sync frame and 
                // if audio sync frame is GoTo with previous frame offset.
                // If audio sync frame is not found "first/last header" will be used
                if (header.MajorFormat == MajorFormat.Audio)
                {
                  // No need for 'seekTime == null'
                  seekTime = header;
                }
              }
              else
              {
                seekTime = header;
              }
            }
          }

          // If seek time is greater than specified time, break
          if (header.Time >= time)
          {
            if (startPosition == StartPosition.Exact)
            {
              // Position to the previous frame of the first or last found
              GoTo(seekTime?.PreviousFrameOffset ?? header.PreviousFrameOffset);
              return true;
            }

            // Position at GoTo frame (first) or PreviousFrameOffset of next frame (last)
            seekNextGOP = true;
          }
        }
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        Log.Debug($"Failed to seek for time {time:O} in section interval (dirty = {currentSectionHeader.IsDirty}) {currentSectionHeader.StartTime:O} - {currentSectionHeader.StopTime:O}");
        throw;
      }
    }

    public IndexFrameHeader Read()
    {
      return InternalRead();
    }

    /// <summary>
    /// Steps back one frame header from the stream position (the header before the one last read, or before the
    /// one a seek stopped at), within its section: the stream is left just after the returned header, so Read goes
    /// on forward from there. The first header of a section is its media type header, so at the first media frame
    /// this returns null.
    /// </summary>
    public IndexFrameHeader ReadPrevious()
    {
      long headerSize = FormatVersion == 1 ? FrameHeaderSizeV1 : FrameHeaderSizeV0;
      IndexSectionHeader sectionHeader = currentSectionHeader;
      long lastReadOffset = position - headerSize;

      // After the last header of a section the stream has moved on to the next section: step back from that header.
      if (latestFrameOffset.HasValue && latestFrameSectionHeader != currentSectionHeader && position == currentSectionHeader.FrameHeadersOffset)
      {
        sectionHeader = latestFrameSectionHeader;
        lastReadOffset = latestFrameOffset.Value;
      }

      long previousFrameOffset = lastReadOffset - headerSize;
      if (previousFrameOffset <= sectionHeader.FrameHeadersOffset)
      {
        return null;
      }

      currentSectionHeader = sectionHeader;
      GoTo(previousFrameOffset);
      IndexFrameHeader header = InternalRead();

      // Reading a section's last header moves on to the next section; stepping back stays in this one.
      if (currentSectionHeader != sectionHeader)
      {
        currentSectionHeader = sectionHeader;
        GoTo(previousFrameOffset + headerSize);
      }

      return header;
    }

    /// <summary>
    /// Returns the highest last known GOP position for any of the specified file formats.
    /// </summary>
    /// <param name="formats">The file formats to include.</param>
    /// <param name="latestKnownTime">The highest last known GOP position for any of the specified file formats.</param>
    /// <returns></returns>
    private bool TryGetLatestKnownGopFrameHeader(MajorFormat[] formats, out IndexFrameHeader latestKnownTime)
    {
      IndexFrameHeader result = null;
      foreach (var format in formats)
      {
        if (lastKnownGopPosition.TryGetValue(format, out IndexFrameHeader frameHeader))
        {
          if (result == null)
          {
            result = frameHeader;
          }
          else
          {
            result = frameHeader.Time > result.Time ? frameHeader : result;
          }
        }
      }

      latestKnownTime = result;
      return result != null;
    }


    /// <summary>
    /// The field order must match the on-disk layout: ticks, format, sync flag, optional size for
    /// version 1, then index. It advances the tracked position by the header size.
    /// </summary>
    private IndexFrameHeader InternalRead()
    {
      try
      {
        long readOffset = position;
        DateTime time = ReadHeaderTimestamp(reader);
        MajorFormat majorFormat = (MajorFormat)reader.ReadInt32();
        bool isSyncPoint = reader.ReadBoolean();

        uint mediaSize = 0u;
        if (FormatVersion == 1)
        {
          mediaSize = reader.ReadUInt32();
        }

        long index = reader.ReadInt64();

        if (FormatVersion == 1)
        {
          position += FrameHeaderSizeV1;
        }
        else
        {
          position += FrameHeaderSizeV0;
        }

        IndexSectionHeader readSectionHeader = currentSectionHeader;

        long frameEndPosition = position;

        // If time is at the end of the last section, move to the next if there's any
        if (time == currentSectionHeader.StopTime && !currentSectionHeader.IsDirty)
        {
          MoveToNextSectionHeader();
        }

        var header = new IndexFrameHeader
        {
          Time = time,
          MajorFormat = majorFormat,
          Index = index,
          MediaSize = mediaSize,
          IsSyncPoint = isSyncPoint,
          NextFrameOffset = position,
          PreviousFrameOffset = frameEndPosition - (FormatVersion == 1 ? FrameHeaderSizeV1 : FrameHeaderSizeV0)
        };
        latestFrameOffset = readOffset;
        latestFrameSectionHeader = readSectionHeader;
        return header;
      }
      catch (IOException parseException)
      {
        throw new ParseMediaException("Could not read index frame header.", parseException);
      }
    }

    private void GoTo(long position)
    {
      reader.BaseStream.Position = position;
      this.position = position;
    }

    /// <summary>
    /// It picks the first section whose start is after the current stop. If there is none, the
    /// position is left unchanged.
    /// </summary>
    private void MoveToNextSectionHeader()
    {
      if (currentSectionHeader.IsDirty)
      {
        // If current section is incomplete then we should stay in it.
        return;
      }

      lastKnownGopPosition.Clear();
      IndexSectionHeader nextSectionHeader = allSectionHeaders.FirstOrDefault(header => header.StartTime > currentSectionHeader.StopTime);
      if (nextSectionHeader != null)
      {
        SetCurrentSectionHeader(nextSectionHeader);
      }
    }

    private void SetCurrentSectionHeader([NotNull] IndexSectionHeader nextSectionHeader)
    {
      GoTo(nextSectionHeader.FrameHeadersOffset);
      currentSectionHeader = nextSectionHeader;
    }

    [CanBeNull]
    private IndexSectionHeader TryFindSectionHeaderForTime(DateTime time)
    {
      // A dirty section matches any time at or after its start.
      return allSectionHeaders.FirstOrDefault(header => time >= header.StartTime && (time <= header.StopTime || header.IsDirty));
    }

    private static DateTime ReadHeaderTimestamp(BinaryReader reader)
    {
      var value = reader.ReadInt64();
      // This rejects tick counts that the DateTime constructor would throw on, and raises a
      // media-specific error instead.
      if (value > DateTime.MaxValue.Ticks || value < DateTime.MinValue.Ticks)
      {
        throw new TimeMediaException($"Invalid timestamp in index frame header. Value = '{value}'");
      }

      return new DateTime(value);
    }
  }
}
