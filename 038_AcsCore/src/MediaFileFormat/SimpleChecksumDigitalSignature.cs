namespace AcsCore.MediaFileFormat
{
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Static class to generate a simple checksum, using start time (int64) and
    /// data length (int32) as input.
    /// </summary>
    public static class SimpleChecksumDigitalSignature
    {
        /// <summary>
        /// Calculates the simple checksum on basis of a media frame's data length and start time.
        /// </summary>
        /// <param name="mediaFrame">The Media Frame.</param>
        /// <returns>The calculated checksum.</returns>
        public static uint CalculateDigitalSignature(MediaFrame mediaFrame)
        {
            uint checksum = 0;

            if (mediaFrame != null)
            {
                // The length is hashed first and the ticks second; verification must use the same
                // order.
                checksum = CalculateChecksum((long)mediaFrame.Data.Length, checksum); // Data Length is int32
                checksum = CalculateChecksum(mediaFrame.StartTime.Ticks, checksum); // Ticks is int64
            }

            return checksum;
        }

        /// <summary>
        /// Verifies the simple checksum.
        /// </summary>
        /// <param name="data">The Data.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="previousResult">The checksum from Media Frame.</param>
        /// <returns>An enumerator whether the check was valid or not.</returns>
        public static DigitalSignatureResult VerifyDigitalSignature(byte[]? data, System.DateTime startTime, uint previousResult)
        {
            if (data == null)
            {
                return DigitalSignatureResult.Undetermined;
            }

            uint checksum = 0;
            checksum = CalculateChecksum(data.Length, checksum); // Data Length is int32
            checksum = CalculateChecksum(startTime.Ticks, checksum); // Ticks is int64

            // Zero is the "no checksum" marker, so a zero-valued checksum never verifies as Valid.
            if (previousResult == 0)
            {
                return DigitalSignatureResult.Undetermined;
            }

            return checksum == previousResult ? DigitalSignatureResult.Valid : DigitalSignatureResult.Invalid;
        }

        /// <summary>
        /// Folds the four bytes, lowest first, into the checksum; each step ORs the byte into the
        /// shifted value and XORs the result with the previous checksum.
        /// </summary>
        private static uint CalculateChecksum(int dataLength, uint checksum)
        {
            var localConversion = (uint)dataLength;
            for (var i = 0; i < 4; i++)
            {
                var position = i * 8;
                var lastByte = (localConversion & (uint)(255 << position)) >> position;
                checksum = ((checksum << 1) | lastByte) ^ checksum;
            }

            return checksum;
        }

        private static uint CalculateChecksum(long startTimeTicks, uint checksum)
        {
            // Only the low 32 bits of the ticks are used, because the mask 255 << position is an
            // int and position stays below 32.
            for (var i = 0; i < 4; i++)
            {
                var position = i * 8;
                var lastByte = (uint)(startTimeTicks & (255 << position)) >> position;
                checksum = ((checksum << 1) | lastByte) ^ checksum;
            }

            return checksum;
        }
    }
}
