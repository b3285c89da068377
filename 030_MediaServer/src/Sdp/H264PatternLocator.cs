namespace MediaServer.Sdp
{
  /// <summary>
  /// Finds byte patterns such as start codes in H.264 data.
  /// </summary>
  public static class H264PatternLocator
  {
    /// <summary>
    /// Searches for the first occurrence of a pattern within the given source array.
    /// </summary>
    /// <param name="source">The array containing the pattern.</param>
    /// <param name="offset">The offset from which the pattern will be searched.</param>
    /// <param name="pattern">The pattern to search for.</param>
    /// <returns>-1 if no matching pattern was found and the offset of the first occurrence otherwise.</returns>
    public static int LocatePattern(byte[] source, int offset, byte[] pattern)
    {
      // The match position carries between inner-loop steps and is reset on every mismatch.
      var matchIndex = 0;
      if (source == null || pattern == null || pattern.Length == 0)
      {
        return -1;
      }

      // Each start position is tried in turn, so a partial match that fails restarts at the next
      // byte rather than skipping ahead. An offset at or past the end returns -1.
      for (var i = offset; i < source.Length; i++)
      {
        matchIndex = 0;
        for (var j = i; j < source.Length; j++)
        {
          if (source[j] == pattern[matchIndex])
          {
            if (pattern.Length == matchIndex + 1)
            {
              // j is the last matched byte, so subtracting matchIndex gives the first one; pattern
              // {0,0,1} found at 4..6 returns 4.
              return j - matchIndex;
            }
            matchIndex++;
          }
          else
          {
            matchIndex = 0;
            break;
          }
        }
      }

      //no pattern found
      return -1;
    }
  }
}
