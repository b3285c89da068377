/*
 * Abstract base of the event DTOs, with no state.
 */
using Telvonex.Core.Contracts;

namespace ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.EventHandling.Dtos
{
    public abstract class EventDto
    {
        protected EventDto()
        {
        }
    }
}
