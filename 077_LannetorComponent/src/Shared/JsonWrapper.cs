/*
 * Serializes and deserializes with System.Text.Json and checks DataAnnotations attributes on the
 * object written or just read. Serialize validates before writing and Deserialize validates after
 * reading. Both go through ValidateAnnotations, which walks collections element by element and
 * passes each element to ValidateObject; on failure that builds the error text and throws.
 * JsonValidationException escapes unchanged, while any other failure is logged and rewrapped as a
 * JsonException. Logging uses a static logger and is skipped until Initialize is called.
 */
using Lannetor.Component.Shared.Exceptions;
using Microsoft.Extensions.Logging;
using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;

namespace Lannetor.Component.Shared
{
    /// <summary>
    /// A wrapper around System.Text.Json.JsonSerializer that delegates all serialization and
    /// deserialization to the underlying JsonSerializer without modifying or overriding any
    /// serializer options. Use this class when you rely on the default serializer behaviour
    /// (type info and options supplied by the caller are passed directly through).
    /// This class provides ILogger-based logging of errors, and validation of JSON responses
    /// </summary>
    public static class JsonWrapper
    {
        #region Private Variables

        private static ILogger? _logger;

        #endregion

        /// <summary>
        /// Sets the shared logger for all later calls; calling again replaces it.
        /// </summary>
        public static void Initialize(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public static string Serialize<T>(T value, JsonSerializerOptions? options = default, bool performValidation = true)
        {
            try
            {
                if (performValidation)
                {
                    ValidateAnnotations(value);
                }

                return JsonSerializer.Serialize(value, options);
            }
            catch (Exception ex) when (ex is not JsonValidationException)
            {
                // The catch filter lets validation failures pass through unwrapped, so callers can
                // tell invalid data apart from serializer errors.
                _logger?.LogError(ex, "Failed to serialize {Value}", value);
                throw new JsonException("Failed to serialize", ex);
            }
        }

        public static T? Deserialize<T>(string json, JsonSerializerOptions? options = default, bool performValidation = true)
        {
            try
            {
                var result = JsonSerializer.Deserialize<T>(json, options);
                // With validation on, a JSON literal null gives a null result that
                // ValidateAnnotations rejects; with validation off, null is returned.
                if (performValidation)
                {
                    ValidateAnnotations(result);
                }
                return result;
            }
            catch (Exception ex) when (ex is not JsonValidationException)
            {
                _logger?.LogError(ex, "Failed to deserialize {Json}", json);
                throw new JsonException("Failed to deserialize", ex);
            }
        }

        public static void ValidateAnnotations<T>(T? message)
        {
            if (message == null)
            {
                throw new JsonValidationException("Cannot validate empty message");
            }

            var errorsInDataAnnotations = new List<string>();

            // Strings are IEnumerable but are validated as one object; any other enumerable is
            // validated per element.
            if (!(message is IEnumerable enumerable && message is not string))
            {
                ValidateObject(message, errorsInDataAnnotations);
                return;
            }

            var enumerator = enumerable.GetEnumerator();

            // The loop stops at the first element that fails, because ValidateObject throws; later
            // elements go unchecked.
            for (int i = 0; enumerator.MoveNext(); i++)
            {
                object? element = enumerator.Current;

                if (element == null)
                {
                    // The type name is the collection's, so a null third item in a List<Order>
                    // reads as List`1.[2].
                    var elementType = message.GetType();
                    errorsInDataAnnotations.Add($"{elementType.Name}.[{i}]: Value=<null> Error=Element is null");
                    // Nothing throws here; the entry shows up only in the log written when a later
                    // element fails validation.
                    continue;
                }

                ValidateObject(element, errorsInDataAnnotations, i);
            }
        }

        private static void ValidateObject(
            object element,
            List<string> elementErrors,
            int? index = null)
        {
            var validationResults = new List<ValidationResult>();
            var context = new ValidationContext(element);

            // With validateAllProperties set to true, every attribute is checked, not just
            // Required, but nested objects are not validated recursively.
            bool isValid = Validator.TryValidateObject(
                element,
                context,
                validationResults,
                validateAllProperties: true);

            if (isValid)
            {
                return;
            }

            BuildAndThrowException(element, elementErrors, index, validationResults);
        }

        private static void BuildAndThrowException(
            object element,
            List<string> elementErrors,
            int? index,
            List<ValidationResult> validationResults)
        {
            string indexString = index.HasValue ? $"[{index}]" : string.Empty;
            Type elementType = element.GetType();

            foreach (var validationResult in validationResults)
            {
                if (validationResult.MemberNames.Any())
                {
                    ObfuscateOrFormatValue(validationResult, elementType, elementErrors, indexString, element);
                }
                else
                {
                    elementErrors.Add(
                        $"{elementType.Name}.{indexString}: {FormatValue(element)}, Error={validationResult.ErrorMessage}");
                }
            }

            // A failed TryValidateObject always adds at least one result, and each result adds at
            // least one entry, so this branch always throws here.
            if (elementErrors.Count > 0)
            {
                _logger?.LogWarning(
                    "Failed to validate {ElementTypeName}{IndexString}: {Join}",
                    elementType.Name,
                    indexString,
                    string.Join(", ", elementErrors));

                throw new JsonValidationException("Failed to validate " + elementType.Name + indexString);
            }
        }
        
        private static void ObfuscateOrFormatValue(ValidationResult validationResult, Type elementType, List<string> elementErrors, string indexString, object element)
        {
            foreach (var memberName in validationResult.MemberNames)
            {
                // If the member name matches no public property, the value prints as <null>.
                var property = elementType.GetProperty(memberName);
                string? propName = property?.Name.ToLowerInvariant();

                // Matching is case-insensitive, so UserName or PASSWORD values are masked as
                // "***".
                if (propName is "username" or "password")
                {
                    elementErrors.Add(
                        $"{elementType.Name}{indexString}.{memberName}: \"***\", Error={validationResult.ErrorMessage}");
                }
                else
                {
                    var value = property?.GetValue(element);
                    // For an invalid Price of 0 on the second Order, this yields Order[1].Price:
                    // 0, Error=<message>.
                    elementErrors.Add(
                        $"{elementType.Name}{indexString}.{memberName}: {FormatValue(value)}, Error={validationResult.ErrorMessage}");
                }
            }
        }

        private static string FormatValue(object? value)
        {
            // Strings are quoted so empty or whitespace values stay visible; a null ToString
            // result prints <unknown>.
            return value switch
            {
                null => "<null>",
                string s => $"\"{s}\"",
                _ => value.ToString() ?? "<unknown>"
            };
        }

    }
}
