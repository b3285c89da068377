/*
 * Holds 256 running totals per channel and each channel's lowest occurring value, as built by
 * CreateEqualization and read by the TransformValue overloads.
 */
namespace Telvonex.ImageEnhancer.Data
{
    // ReSharper disable once InconsistentNaming
    internal struct RawEqualizationData
    {
        public int[] BlueEqualization { get; set; }

        public int[] GreenEqualization { get; set; }

        public int[] RedEqualization { get; set; }

        public int MinimumBlue { get; set; }

        public int MinimumGreen { get; set; }

        public int MinimumRed { get; set; }
    }
}
