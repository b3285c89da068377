namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Reads bit fields of a byte. Bits are numbered from the most significant (0) to the least (7):
    /// GetBits(0b0110_0101, 3, 5) is the low five bits, 0b00101.
    /// </summary>
    public static class BitManipulator
    {
        public static byte GetBits(byte value, int start, int count)
        {
            if (start < 0 || count < 0 || start + count > 8)
            {
                throw new System.ArgumentOutOfRangeException(nameof(start), "The bit field must lie within the byte.");
            }

            return (byte)((value >> (8 - start - count)) & ((1 << count) - 1));
        }
    }
}
