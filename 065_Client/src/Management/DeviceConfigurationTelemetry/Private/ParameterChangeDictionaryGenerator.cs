/*
 * Splits a device's parameter changes into dictionaries that each fit a character budget. Every
 * dictionary starts with a copy of the additional parameters, whose size is counted once per
 * dictionary. Each change adds its key length, value length and a fixed per-entry overhead, and a
 * new dictionary starts when the next change would cross the budget.
 */
using System.Collections.Generic;

namespace Client.Management.DeviceConfigurationTelemetry.Private
{
    internal static class ParameterChangeDictionaryGenerator
    {
        public static List<Dictionary<string, string>> GetListOfDictionaries(List<DeviceParameterChange> deviceParameterChangeList, List<KeyValuePair<string, string>> additionalParameters, int maxNumberOfSymbolsPerDictionary, int numberOfAdditionalSymbolsPerDictionary)
        {
            int fixedLengthOfDictionary = 0;
            foreach (var additionalParameter in additionalParameters)
            {
                fixedLengthOfDictionary += additionalParameter.Key.Length + additionalParameter.Value.Length + numberOfAdditionalSymbolsPerDictionary;
            }
            var dictionary = GenerateNewDictionary(additionalParameters);
            var currentNumberOfSymbolsInDictionary = fixedLengthOfDictionary;
            var listOfDictionaries = new List<Dictionary<string, string>>();

            foreach (var deviceParameterChange in deviceParameterChangeList)
            {
                var dictionaryKey = GenerateDictionaryKey(deviceParameterChange);
                var dictionaryValue = GenerateDictionaryValue(deviceParameterChange);

                int numberOfSymbolsToAdd = dictionaryKey.Length + dictionaryValue.Length + numberOfAdditionalSymbolsPerDictionary;
                // Example: budget 100, overhead 6 and one additional pair of lengths 1 and 2 give
                // a base of 9. A 56-symbol change fills the dictionary to 65, and a second one
                // would reach 121, so the dictionary is closed and the second change starts a new
                // one at 65. A single change larger than the budget is still added to a fresh
                // dictionary, so the budget is not a hard cap.
                if (currentNumberOfSymbolsInDictionary + numberOfSymbolsToAdd > maxNumberOfSymbolsPerDictionary)
                {
                    listOfDictionaries.Add(dictionary);
                    dictionary = GenerateNewDictionary(additionalParameters);
                    currentNumberOfSymbolsInDictionary = fixedLengthOfDictionary;
                }

                // Add throws ArgumentException on a repeated key, such as names a.b and a_b both
                // becoming _a_b.
                dictionary.Add(dictionaryKey, dictionaryValue);
                currentNumberOfSymbolsInDictionary += numberOfSymbolsToAdd;
            }
            // The last dictionary is kept only if it holds at least one change, so no changes give
            // an empty list.
            if (dictionary.Count > additionalParameters.Count)
            {
                listOfDictionaries.Add(dictionary);
            }

            return listOfDictionaries;
        }

        private static Dictionary<string, string> GenerateNewDictionary(List<KeyValuePair<string, string>> additionalParameters)
        {
            var dictionary = new Dictionary<string, string>();
            foreach (var additionalParameter in additionalParameters)
            {
                dictionary.Add(additionalParameter.Key, additionalParameter.Value);
            }

            return dictionary;
        }

        private static string GenerateDictionaryKey(DeviceParameterChange deviceParameterChange)
        {
            return "_" + deviceParameterChange.FullName.Replace(".", "_");
        }

        private static string GenerateDictionaryValue(DeviceParameterChange deviceParameterChange)
        {
            return "{\"old\":\"" + deviceParameterChange.ValueOld + "\",\"new\":\"" + deviceParameterChange.ValueNew + "\"}";
        }
    }
}
