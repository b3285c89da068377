/*
 * Helpers that reduce stream configurations to at most one per quality level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Client.Configuration.Cameras.Record.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Rules.Private
{
    public static class Convert
    {
        /// <summary>
        /// Builds the list in the fixed order High, Medium, Low, taking the first match for each
        /// level. Levels with no match are skipped, and entries of any other level are left out.
        /// </summary>
        internal static ObservableCollection<StreamConfigurationModel> ToUniqueList(
            IEnumerable<StreamConfigurationModel> streamConfigurations)
        {
            // Null input gives null rather than an empty collection, while an empty input gives an
            // empty collection.
            if (streamConfigurations == null)
            {
                return null;
            }

            var result = new ObservableCollection<StreamConfigurationModel>();

            // Example: inputs Low#1, High#1, High#2 give [High#1, Low#1].
            AddIfNotNull(result, streamConfigurations.FirstOrDefault(config => config.QualityLevel == QualityLevel.High));
            AddIfNotNull(result, streamConfigurations.FirstOrDefault(config => config.QualityLevel == QualityLevel.Medium));
            AddIfNotNull(result, streamConfigurations.FirstOrDefault(config => config.QualityLevel == QualityLevel.Low));

            return result;
        }

        private static void AddIfNotNull(ObservableCollection<StreamConfigurationModel> list, StreamConfigurationModel configuration)
        {
            if (configuration != null) list.Add(configuration);
        }
    }
}
