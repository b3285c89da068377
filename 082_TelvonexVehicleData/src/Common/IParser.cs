/*
 * Contract for turning one message string into a sequence of results, reporting through a log
 * callback.
 */
namespace Telvonex.Vehicle.Data.Common;

public interface IParser<out TResult>
{
    string Format { get; }

    IEnumerable<TResult> Parse(string message, Action<string> logHandler);
}
