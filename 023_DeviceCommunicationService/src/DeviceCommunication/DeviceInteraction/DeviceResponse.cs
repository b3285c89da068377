/*
 * Pairs an HTTP response with its body bytes as read by DeviceCommunicator; Body is null when the
 * request failed in transport.
 */
using System.Net.Http;

namespace DeviceCommunication.DeviceInteraction
{
    public class DeviceResponse
    {
        public DeviceResponse(HttpResponseMessage httpResponseMessage, byte[] body)
        {
            HttpResponseMessage = httpResponseMessage;
            Body = body;
        }

        public HttpResponseMessage HttpResponseMessage { get; }
        public byte[] Body { get; }
    }
}
