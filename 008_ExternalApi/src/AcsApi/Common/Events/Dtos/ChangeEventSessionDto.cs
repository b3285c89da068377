/*
 * Holds a session id, converted once from a Guid to its default hyphenated string form.
 */
using System;

namespace ExternalApi.AcsApi.Common.Events.Dtos
{
    public class ChangeEventSessionDto
    {
        public ChangeEventSessionDto(Guid sessionId)
        {
            SessionId = sessionId.ToString();
        }

        public string SessionId { get; }
    }
}
