/*
 * Builds numbers whose high digits are random and whose low digits come from a shared counter,
 * under a lock so that concurrent callers get distinct counter values.
 */
using System;

namespace MediaServer
{
    public static class RandomPositiveNumber
    {
        private static readonly Random Random = new Random();
        private static readonly object SyncRoot = new object();
        private static int increment = 0;

        /// <summary>
        /// With zero counter digits the result is just Random.Next(min, max), where max itself is
        /// never returned.
        /// </summary>
        public static int Generate(int minRandomPart, int maxRandomPart)
        {
            return Generate(minRandomPart, maxRandomPart, 0);
        }

        public static int Generate(int minRandomPart, int maxRandomPart, int incrementPositions)
        {
            lock (SyncRoot)
            {
                int currentIncrement = increment;
                // The counter wraps to 0 after it reaches int.MaxValue - 1.
                increment = increment = (increment + 1)%int.MaxValue;
                // Example: Generate(1, 10, 2) with a random part of 5 and counter 7 gives 5*100 +
                // 7%100 = 507.
                return Random.Next(minRandomPart, maxRandomPart)*(int) Math.Pow(10, incrementPositions) +
                       currentIncrement%(int) Math.Pow(10, incrementPositions);
            }
        }
    }
}
