/*
 * Media session over HTTP, with explicit start and stop calls.
 */
namespace MediaServer.Server
{
    internal interface IHttpMediaSession
    {
        void Start();

        void Stop();
    }
}
