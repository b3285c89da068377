/*
 * Chooses a display name for a firmware track. The constructor counts how often each external name
 * occurs per track, counting only firmwares that have both values, and keeps the most frequent
 * name for each track. GetExternalName then uses a given name first, then that per-track choice,
 * and finally the track string itself.
 */
using System.Collections.Generic;

using Client.Common.Firmware.FirmwareListFetch;

namespace Client.Common.Firmware.Private
{
    internal class ExternalNameFinder
    {
        private Dictionary<string, string> mapping;

        public ExternalNameFinder(IReadOnlyList<FirmwareData> firmwares)
        {
            Dictionary<string, Dictionary<string, int>> countData = GetCountData(firmwares);
            mapping = new Dictionary<string, string>();

            foreach (string track in countData.Keys)
            {
                // Every track in countData has at least one name with count 1 or more, so each
                // mapped value is a real external name.
                mapping[track] = GetKeyWithMaxValue(countData[track]);
            }
        }

        public string GetExternalName(string track, string externalName)
        {
            if (externalName != null)
            {
                return externalName;
            }

            // Without a given name, the most common name seen for this track is used, and an
            // unknown track falls back to its own text.
            if ((mapping != null) && mapping.ContainsKey(track))
            {
                return mapping[track];
            }

            return track;
        }

        private static Dictionary<string, Dictionary<string, int>> GetCountData(IReadOnlyList<FirmwareData> firmwares)
        {
            Dictionary<string, Dictionary<string, int>> countData = new Dictionary<string, Dictionary<string, int>>();
            foreach (FirmwareData firmware in firmwares)
            {
                // Entries missing a track or a name are left out entirely, so they never count
                // toward any track.
                if (firmware.Track != null && firmware.ExternalName != null)
                {
                    if (!countData.ContainsKey(firmware.Track))
                    {
                        countData[firmware.Track] = new Dictionary<string, int>();
                    }

                    if (!countData[firmware.Track].ContainsKey(firmware.ExternalName))
                    {
                        countData[firmware.Track][firmware.ExternalName] = 0;
                    }

                    countData[firmware.Track][firmware.ExternalName] += 1;
                }
            }

            return countData;
        }

        /// <summary>
        /// The strict &gt; comparison means ties keep the first key enumerated. For example, with
        /// {A:2, B:3, C:3} the result is B if the keys are enumerated in that order.
        /// </summary>
        private static string GetKeyWithMaxValue(Dictionary<string, int> data)
        {
            var keyToReturn = "";
            var valueThatWasPreviousMax = 0;

            foreach (var key in data.Keys)
            {
                if (data[key] > valueThatWasPreviousMax)
                {
                    keyToReturn = key;
                    valueThatWasPreviousMax = data[key];
                }
            }

            return keyToReturn;
        }
    }
}
