/*
 * Formats a percentage whose number of decimals follows the size of the last step between two
 * progress values, so small steps still show visible movement. NewProgress must be called to
 * record each value. ToString then formats the latest value with the current culture's percent
 * placement.
 */
namespace ServiceControl.UI.UpgradeNotification.Private
{
    using System;
    using System.Globalization;

    public class ProgressFormatter
    {
        /// <summary>
        /// NaN marks that no progress has been recorded yet.
        /// </summary>
        private double lastProgress = double.NaN;
        /// <summary>
        /// The starting step of 1 gives 0 decimals until a second value arrives.
        /// </summary>
        private double increment = 1;
        private const int MaxIncrementPrecision = 5;

        public void NewProgress(double progress)
        {
            if (!double.IsNaN(lastProgress))
            {
                // Steps backwards clamp to 0. Rounding to 5 places keeps floating-point noise from
                // asking for extra decimals: 42.5 then 42.75 gives 0.25.
                increment = Math.Round(Math.Max(0, progress - lastProgress), MaxIncrementPrecision);
            }

            lastProgress = progress;
        }

        public double GetIncrement()
        {
            return increment;
        }

        public static int GetPrecision(double increment)
        {
            // Steps are clamped to 0..1, and anything below 0.00001, including 0, gets 0 decimals.
            // A step of 0.25 gives ceil(log10(4)) = 1 decimal, and a step of 0.01 gives 2.
            increment = Math.Max(0, Math.Min(1, increment));
            if (increment < Math.Pow(10, -MaxIncrementPrecision))
            {
                return 0;
            }
            return (int)Math.Ceiling(Math.Log10(1 / increment));
        }

        public static string GetPercentFormatPattern(int precision, int patternIndex)
        {
            // Pattern indexes other than 0 to 3 fall back to this "n %" form.
            var percentFormat = "{0:F" + precision + "} %";
            switch (patternIndex)
            {
                // Indexes 0 to 3 follow .NET's PercentPositivePattern values: "n %", "n%", "%n"
                // and "% n".
                case 0:
                    percentFormat = "{0:F" + precision + "} %";
                    break;
                case 1:
                    percentFormat = "{0:F" + precision + "}%";
                    break;
                case 2:
                    percentFormat = "%{0:F" + precision + "}";
                    break;
                case 3:
                    percentFormat = "% {0:F" + precision + "}";
                    break;
            }
            return percentFormat;
        }

        public string ToString(CultureInfo cultureInfo)
        {
            int precision = GetPrecision(increment);
            double progressPercent = 0;
            if (!double.IsNaN(lastProgress))
            {
                progressPercent = lastProgress;
            }

            // Values above 100 display as a whole "100".
            if (progressPercent > 100)
            {
                progressPercent = 100;
                precision = 0;
            }
            var percentFormat = GetPercentFormatPattern(precision, cultureInfo.NumberFormat.PercentPositivePattern);

            return string.Format(cultureInfo, percentFormat, progressPercent);
        }
    }
}
