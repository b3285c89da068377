/*
 * Declares delegate shapes for translation callbacks that receive a log's key-value dictionary and
 * one extra argument.
 */
namespace LogTranslation.Private
{
    using System.Collections.Generic;

    using WindowsClientApi.Common.LogHandling.Dtos;

    internal delegate string GetKeyTranslationFunc(IDictionary<LogKey, string> keys, string keyValue);

    internal delegate string GetTranslationFunc(IDictionary<LogKey, string> keys, object? param = null);
}
