/*
 * Turns a volume's free and total space into a default maximum-use percentage, after holding back
 * a fixed margin that is four times larger when the root directory lies on the system drive.
 */
namespace AcsCore.RecordingStorage
{
    using System;
    using Telvonex.Core.Contracts;

    public static class RecordingStorageUtilities
    {
        public const double MinimumAccountSizeTotal = (double)(1L << 35);
        private const ulong StorageMargin = (ulong)15.0 * (1L << 30);
        private const ulong OSStorageMargin = 4 * StorageMargin;

        public static uint GetDefaultMaxUsePercent(ulong availableFreeSpace, ulong totalSize, string rootDirectory = null)
        {
            Parameter.Requires(totalSize != 0);

            if (availableFreeSpace != 0)
            {
                ulong storageMargin = GetStorageMargin(rootDirectory);
                // Free space at or below the margin gives 0; e.g. free 100 * 2^30, total 200 *
                // 2^30, off the system drive: (100 - 15) / 200 = 0.425, cast to 42.
                return (uint)ToPercent((double)(availableFreeSpace > storageMargin ? availableFreeSpace - storageMargin : 0) / totalSize);
            }
            return 0;
        }

        private static double ToPercent(double d)
        {
            return 100 * d;
        }

        private static ulong GetStorageMargin(string rootDirectory)
        {
            string systemDrive = System.IO.Path.GetPathRoot(Environment.SystemDirectory);

            // A null root directory gets the smaller margin.
            return rootDirectory != null &&
                rootDirectory.StartsWith(systemDrive, StringComparison.OrdinalIgnoreCase) ?
                    OSStorageMargin :
                    StorageMargin;
        }
    }
}
