/*
 * Declares a single contract that turns a text value into a double.
 */
namespace CollectorService.Metrics;

public interface IValueParser
{
    double ParseDouble(string value);
}
