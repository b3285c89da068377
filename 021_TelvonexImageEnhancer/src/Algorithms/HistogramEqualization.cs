/*
 * Performs per-channel histogram equalization on 32-bit pixel buffers laid out as blue, green,
 * red, alpha bytes, with alpha ignored. CreateHistogram counts how often each value from 0 to 255
 * occurs in each channel. CreateEqualization turns those counts into running totals and records
 * each channel's lowest occurring value. The TransformValue overloads map a value through those
 * totals, and TransformRawData applies the blended mapping to a whole buffer in place. The totals
 * and the pixel count passed in must describe the same pixels, because the mapping divides by that
 * count.
 */
using System;
using Telvonex.ImageEnhancer.Data;
using log4net;

namespace Telvonex.ImageEnhancer.Algorithms
{
    internal static class HistogramEqualization
    {
        private static readonly ILog Log = LogManager.GetLogger("Telvonex.ImageEnhancer.HistogramEqualization");

        public static RawHistogramData CreateHistogram(RawSourceData data)
        {
            Log.Debug("Creating RawHistogramData");
            var histogram = new RawHistogramData
                                {
                                    BlueHistogram = new int[256],
                                    GreenHistogram = new int[256],
                                    RedHistogram = new int[256]
                                };
            // Stepping i by 4 skips the alpha byte. Each colour byte indexes one of 256 counters,
            // so a counter ends as the number of pixels with that value.
            for (var i = 0; i < data.PixelData.Length; i += 4)
            {
                histogram.BlueHistogram[data.PixelData[i]]++;
                histogram.GreenHistogram[data.PixelData[i + 1]]++;
                histogram.RedHistogram[data.PixelData[i + 2]]++;
            }

            return histogram;
        }

        public static RawEqualizationData CreateEqualization(RawHistogramData histogram)
        {
            Log.Debug("Create equalization.");
            // The minimums start at int.MaxValue to mark "not yet found". A channel with no counts
            // at all keeps that marker.
            var equalization = new RawEqualizationData
                                  {
                                      BlueEqualization = new int[256],
                                      GreenEqualization = new int[256],
                                      RedEqualization = new int[256],
                                      MinimumBlue = int.MaxValue,
                                      MinimumGreen = int.MaxValue,
                                      MinimumRed = int.MaxValue
                                  };
            for (var i = 0; i < 256; ++i)
            {
                // Each slot starts from the previous running total, so slot i ends as the number
                // of pixels with a value of at most i, and slot 255 equals the pixel count.
                // Example: counts 3, 0, 5 at values 0, 1, 2 give totals 3, 3, 8.
                if (i > 0)
                {
                    equalization.RedEqualization[i] = equalization.RedEqualization[i - 1];
                    equalization.GreenEqualization[i] = equalization.GreenEqualization[i - 1];
                    equalization.BlueEqualization[i] = equalization.BlueEqualization[i - 1];
                }

                equalization.RedEqualization[i] += histogram.RedHistogram[i];
                equalization.GreenEqualization[i] += histogram.GreenHistogram[i];
                equalization.BlueEqualization[i] += histogram.BlueHistogram[i];

                // The marker check keeps the first, and so lowest, value with a nonzero count.
                // Later values never overwrite it.
                if (histogram.RedHistogram[i] > 0 && equalization.MinimumRed == int.MaxValue)
                {
                    equalization.MinimumRed = i;
                }

                if (histogram.GreenHistogram[i] > 0 && equalization.MinimumGreen == int.MaxValue)
                {
                    equalization.MinimumGreen = i;
                }

                if (histogram.BlueHistogram[i] > 0 && equalization.MinimumBlue == int.MaxValue)
                {
                    equalization.MinimumBlue = i;
                }
            }

            return equalization;
        }

        public static void TransformRawData(RawSourceData data, RawEqualizationData equalization, double level)
        {
            // Overwrites the buffer in place, so the original values are lost. data.PixelCount
            // must match the total the equalization arrays end on.
            for (var i = 0; i < data.PixelData.Length; i += 4)
            {
                data.PixelData[i] = TransformValue(
                    data.PixelData[i],
                    equalization.BlueEqualization,
                    equalization.MinimumBlue,
                    data.PixelCount, 
                    level);
                data.PixelData[i + 1] = TransformValue(
                    data.PixelData[i + 1],
                    equalization.GreenEqualization,
                    equalization.MinimumGreen,
                    data.PixelCount,
                    level);
                data.PixelData[i + 2] = TransformValue(
                    data.PixelData[i + 2],
                    equalization.RedEqualization,
                    equalization.MinimumRed,
                    data.PixelCount, 
                    level);
            }
        }

        /// <summary>
        /// Standard equalization: (cdf[v] - cdf[min]) / (count - cdf[min]) * 255. Example:
        /// cdf[v]=600, cdf[min]=100, count=1100 gives 500/1000*255 = 127.5, rounded to 128. A channel
        /// with the same value in every pixel keeps its value.
        /// </summary>
        public static byte TransformValue(int value, int[] equalization, int minValue, int pixelCount)
        {
            if (pixelCount == equalization[minValue])
            {
                return (byte)value;
            }
            // Casting to double before the division keeps the ratio from being truncated. The
            // minimum value maps to 0 and the highest present value maps to 255.
            var transformValue = (double)(equalization[value] - equalization[minValue]) / (pixelCount - equalization[minValue]) * 255;
            return (byte)Math.Round(transformValue);
        }

        /// <summary>
        /// Uses the same mapping as the overload above, then moves from the original value toward
        /// the equalized one by level: 0 keeps the value and 1 gives full equalization. Example:
        /// value 100 mapping to 200 with level 0.5 gives 100 + 0.5 * 100 = 150.
        /// </summary>
        public static byte TransformValue(int value, int[] equalization, int minValue, int pixelCount, double level)
        {
            if (pixelCount == equalization[minValue])
            {
                return (byte)value;
            }
            var transformValue = (double)(equalization[value] - equalization[minValue]) / (pixelCount - equalization[minValue]) * 255;
            var result = value + level * (transformValue - value);
             return (byte)Math.Round(result);
        }
    }
}
