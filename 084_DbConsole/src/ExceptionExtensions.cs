/*
 * Flattens an exception and its chain of inner exceptions into a single string, with the outermost
 * message first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DbConsole;

internal static class ExceptionExtensions {
    public static string GetAllMessages(this Exception exception) {
        // Each message ends in exactly one period before the messages are joined with spaces. For
        // example, 'Timeout' and 'Wait...' become 'Timeout.' and 'Wait.'.
        return string
            .Join(" ", GetAllMessagesRecursively(exception).Select(message => message.TrimEnd('.') + "."));
    }

    private static IEnumerable<string> GetAllMessagesRecursively(this Exception? exception) {
        if (exception != null) {
            yield return exception.Message;
            foreach (string message in GetAllMessagesRecursively(exception.InnerException)) {
                yield return message;
            }
        }
    }
}
