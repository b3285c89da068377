/*
 * Estimates a data rate as an exponentially smoothed sample size divided by the smoothed seconds
 * between samples. Append feeds each timestamped sample into both averages, EvaluateAppend
 * computes the rate a sample would give without changing state, and Reset makes the next sample
 * only set the reference time.
 */
using Telvonex.Core.Contracts;
using System;

namespace AcsCore.MediaFileFormat
{
    internal class DataRateCalculator
    {
        /// <summary>
        /// Weight of the newest value in both averages, from 0 to 1.
        /// </summary>
        private readonly double smoothingFactor;
        private double currentSecondsPerSample;
        private double currentDataPerSample;
        private DateTime latestSampleTime;

        public DataRateCalculator(double smoothingFactor)
        {
            Parameter.Requires(smoothingFactor >= 0);
            Parameter.Requires(smoothingFactor <= 1);

            this.smoothingFactor = smoothingFactor;

            Reset();
        }

        public double CurrentDataRate
        {
            get
            {
                if (currentSecondsPerSample == 0)
                {
                    return 0;
                }

                return currentDataPerSample/currentSecondsPerSample;
            }
        }

        public void Append(DateTime timestamp, int size)
        {
            // After Reset there is no interval to measure yet, so the sample only records its
            // time.
            if (latestSampleTime == DateTime.MinValue)
            {
                currentDataPerSample = 0;
            }
            else if (currentSecondsPerSample == 0)
            {
                // The first interval seeds the seconds average unsmoothed while the size blends
                // with zero; with factor 0.5 and a size-200 sample 1 s after the first, this gives
                // 1 s and 100, a rate of 100.
                currentSecondsPerSample = GetSecondsSinceLastSample(timestamp);
                currentDataPerSample = CalculateCurrentDataPerSample(size);
            }
            else
            {
                var secondsSinceLastSample = GetSecondsSinceLastSample(timestamp);
                // Continuing the example: size 100 at 3 s gives 0.5*2 + 0.5*1 = 1.5 s and 0.5*100
                // + 0.5*100 = 100, a rate of about 66.7.
                currentSecondsPerSample = CalculateCurrentSecondsPerSample(secondsSinceLastSample);
                currentDataPerSample = CalculateCurrentDataPerSample(size);
            }

            latestSampleTime = timestamp;
        }

        /// <summary>
        /// Repeats Append's branches on locals, previewing the rate without touching the fields.
        /// </summary>
        public double EvaluateAppend(DateTime timestamp, int size)
        {
            double result;
            if (latestSampleTime == DateTime.MinValue)
            {
                result = 0;
            }
            else if (currentSecondsPerSample == 0)
            {
                var secondsSinceLastSample = GetSecondsSinceLastSample(timestamp);
                result = CalculateCurrentDataPerSample(size) / secondsSinceLastSample;
            }
            else
            {
                var secondsSinceLastSample = GetSecondsSinceLastSample(timestamp);
                var currentSecondsPerSample = CalculateCurrentSecondsPerSample(secondsSinceLastSample);
                result = CalculateCurrentDataPerSample(size) / currentSecondsPerSample;
            }

            return result;
        }

        public void Reset()
        {
            currentSecondsPerSample = 0;
            currentDataPerSample = 0;
            latestSampleTime = DateTime.MinValue;
        }

        private double CalculateCurrentSecondsPerSample(double secondsSinceLastSample)
        {
            return smoothingFactor*secondsSinceLastSample + (1 - smoothingFactor)*currentSecondsPerSample;
        }

        private double GetSecondsSinceLastSample(DateTime sampleTime)
        {
            return (sampleTime - latestSampleTime).TotalSeconds;
        }

        private double CalculateCurrentDataPerSample(int size)
        {
            return smoothingFactor*size + (1 - smoothingFactor)*currentDataPerSample;
        }
    }
}
