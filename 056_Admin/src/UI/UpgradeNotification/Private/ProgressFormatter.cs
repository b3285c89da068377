/*
 * Formats a percent with just enough decimals for the latest step between progress reports to
 * show. NewProgress records each value and its non-negative difference from the previous one.
 * ToString turns that increment into a decimal count and lays out the number with the culture's
 * percent pattern.
 */
using System;
using System.Globalization;

namespace Admin.UI.UpgradeNotification.Private
{
    public class ProgressFormatter
    {
        private const int MaxIncrementPrecision = 5;

        private double lastProgress = double.NaN;
        private double increment = 1d;

        public void NewProgress(double progress)
        {
            if (!double.IsNaN(lastProgress))
            {
                // The first call only records a value. A value that moves backward or repeats
                // gives an increment of 0, and rounding to five places drops tiny floating-point
                // residue.
                increment = Math.Round(Math.Max(0d, progress - lastProgress), MaxIncrementPrecision);
            }

            lastProgress = progress;
        }

        public double GetIncrement()
        {
            return increment;
        }

        public static int GetPrecision(double increment)
        {
            var clampedIncrement = Math.Max(0d, Math.Min(1d, increment));

            if (clampedIncrement < Math.Pow(10d, -MaxIncrementPrecision))
            {
                return 0;
            }

            // For example, 0.25 gives ceil(log10 4) = 1 decimal, 0.05 gives ceil(log10 20) = 2,
            // and 1 or more gives 0.
            return (int)Math.Ceiling(Math.Log10(1d / clampedIncrement));
        }

        public static string GetPercentFormatPattern(int precision, int patternIndex)
        {
            var number = "{0:F" + precision.ToString() + "}";

            // Indices follow NumberFormatInfo.PercentPositivePattern: 0 is "n %", 1 is "n%", 2 is
            // "%n" and 3 is "% n". The default branch covers 0 and any other value.
            switch (patternIndex)
            {
                case 1:
                    return number + "%";
                case 2:
                    return "%" + number;
                case 3:
                    return "% " + number;
                default:
                    return number + " %";
            }
        }

        public string ToString(CultureInfo cultureInfo)
        {
            var precision = GetPrecision(increment);
            var value = double.IsNaN(lastProgress) ? 0d : lastProgress;

            // Values above 100 are shown as a whole 100.
            if (value > 100d)
            {
                value = 100d;
                precision = 0;
            }

            var pattern = GetPercentFormatPattern(precision, cultureInfo.NumberFormat.PercentPositivePattern);
            return string.Format(cultureInfo, pattern, value);
        }
    }
}
