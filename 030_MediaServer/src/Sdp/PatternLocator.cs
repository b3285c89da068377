/*
 * Finds the first index at or after offset where the byte pattern occurs in source, by trying a
 * match at each start position. It returns -1 if either list is null, the pattern is empty or
 * there is no match.
 */
using System.Collections.Generic;

namespace MediaServer.Sdp
{
    public static class PatternLocator
    {
        public static int LocatePattern(IReadOnlyList<byte> source, int offset, IReadOnlyList<byte> pattern)
        {
            int matches = 0;
            if (source == null || pattern == null || pattern.Count == 0)
            {
                return -1;
            }

            // At each start the match count is reset and the inner loop stops at the first
            // mismatch. Tracing source {1,2,3,2,3,4}, pattern {3,4}, offset 0: start 2 fails at
            // the 2, and start 4 matches at i=5, so it returns 5-1=4.
            for (int searchPos = offset; searchPos < source.Count; searchPos++)
            {
                matches = 0;
                for (int i = searchPos; i < source.Count; i++)
                {
                    if (source[i] == pattern[matches])
                    {
                        if (pattern.Count == matches + 1)
                        {
                            return i - matches;
                        }
                        matches++;
                    }
                    else
                    {
                        matches = 0;
                        break;
                    }
                }
            }
            return -1;
        }
    }
}
