/*
 * Builds a lookup from log keys to delegates that translate a key's value, for LogonReporting and
 * User only. Each delegate asks the given translators in collection order and returns the first
 * translation found. The delegates capture the collection itself, so it is enumerated at each call
 * rather than when the dictionary is built.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using LogTranslation.Private;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace LogTranslation
{
    internal static class StreamingEventTranslationsFactory
    {
        public static Dictionary<LogKey, GetKeyTranslationFunc> CreateKeyTranslationsDictionary(
            [NotNull] IReadOnlyCollection<ILogKeyTranslator> logKeyTranslator)
        {
            return new Dictionary<LogKey, GetKeyTranslationFunc>
            {
                {
                    LogKey.LogonReporting, (keys, keyValue) =>
                    {
                        // The first translator whose TryGetValue succeeds wins, so collection
                        // order sets priority.
                        foreach (var translator in logKeyTranslator)
                        {
                            if (translator.TryGetValue(LogKey.LogonReporting, keyValue, out var translation))
                                return translation;
                        }

                        // Null when the collection is empty or no translator knows this value.
                        return null;
                    }
                },
                {
                    LogKey.User, (keys, keyValue) =>
                    {
                        foreach (var translator in logKeyTranslator)
                        {
                            // Same lookup as LogonReporting, queried with the User key.
                            if (translator.TryGetValue(LogKey.User, keyValue, out var translation))
                                return translation;
                        }

                        return null;
                    }
                }
            };
        }
    }
}
