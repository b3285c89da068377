/*
 * Callback that receives each parsed incoming HTTP request for processing.
 */
namespace MediaServer.Http
{
    public delegate void HandleRequest(HttpIncomingRequest request);
}
