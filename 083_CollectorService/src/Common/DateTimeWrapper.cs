/*
 * Exposes the local current time behind IDateTimeWrapper instead of calling DateTime.Now directly.
 */
namespace CollectorService.Common;

internal class DateTimeWrapper : IDateTimeWrapper
{
    public DateTime NowLocal() => DateTime.Now;
}
