/*
 * A start and end held as strings, fixed at construction; ToString passes both, with their labels,
 * into Txt.I.
 */
using Telvonex.Core.Text;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    public class TimeRangeDto
    {
        public TimeRangeDto(string start, string end)
        {
            Start = start;
            End = end;
        }

        public string Start { get; }
        public string End { get; }

        public override string ToString() => Txt.I($"{nameof(Start)}: {Start}, {nameof(End)}: {End}");
    }
}
