using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Codecs
{
    /// <summary>
    /// Splits H.264/H.265 Annex B data (00 00 01 or 00 00 00 01 start codes) into NAL units.
    /// </summary>
    public static class NalUnits
    {
        public static IReadOnlyList<byte[]> Split(byte[] data)
        {
            var units = new List<byte[]>();
            if (data == null)
            {
                return units;
            }

            var start = -1;
            var i = 0;
            while (i + 2 < data.Length)
            {
                if (data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 1)
                {
                    if (start >= 0)
                    {
                        AddUnit(units, data, start, TrimTrailingZeros(data, start, i));
                    }

                    i += 3;
                    start = i;
                    continue;
                }

                i++;
            }

            if (start >= 0)
            {
                AddUnit(units, data, start, data.Length);
            }

            return units;
        }

        private static int TrimTrailingZeros(byte[] data, int start, int end)
        {
            while (end > start && data[end - 1] == 0)
            {
                end--;
            }

            return end;
        }

        private static void AddUnit(List<byte[]> units, byte[] data, int start, int end)
        {
            if (end <= start)
            {
                return;
            }

            var unit = new byte[end - start];
            System.Array.Copy(data, start, unit, 0, unit.Length);
            units.Add(unit);
        }
    }
}
