/*
 * Settings source supplying the stream connection timeout as a TimeSpan.
 */
namespace MediaServer.Server.Private
{
    using System;

    internal interface IMediaRequestServerSettings
    {
        TimeSpan GetStreamConnectionTimeout();
    }
}
