/*
 * Turns an optional frames-per-second value into an ASF frame rate string of the form
 * numerator:denominator, or null when no rate is given.
 */
namespace AcsCore.AsfExport
{
    using System;
    using System.Runtime.CompilerServices;

    using Telvonex.Core.Contracts;
    
    using static CA.Core.Text.Txt;
    
    public static class AsfFrameRateUtility
    {
        public static string GetFrameRateAttribute(double? fps)
        {
            return fps.HasValue ? GetFrameRateAttribute(GetRoundedFramesPerSecond(fps.Value)) : null;
        }

        private static double GetRoundedFramesPerSecond(double fps)
        {
            // Round to nearest 0.25 since it's the max precision supported by ASF
            var value = Math.Round(fps * 4, MidpointRounding.ToEven);
            return value / 4;
        }

        /// <summary>
        /// Doubles the value until it is whole; input is a multiple of 0.25, so at most two
        /// doublings occur, giving denominator 1, 2 or 4. Example: 7.25 becomes 14.5 then 29,
        /// yielding 29:4; 30 stays whole, yielding 30:1.
        /// </summary>
        private static string GetFrameRateAttribute(double framesPerSecond)
        {
            // Rates that round to zero, such as 0.1, are rejected here.
            Parameter.Requires(framesPerSecond > 0);

            var denom = 0;
            var num = framesPerSecond;

            for (; denom <= 10 && !IsWholeNumber(num); num *= 2, denom++)
            {
                //// Do nothing
            }

            var actualDenom = (denom == 0) ? 1 : denom * 2;

            return I($"{num}:{actualDenom}");
        }

        private static bool IsWholeNumber(double value)
        {
            return Math.Abs(value - (int)value) < double.Epsilon;
        }
    }
}
