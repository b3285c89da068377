/*
 * Names the kinds of media a stream carries, declared as combinable flags.
 */
using System;

namespace Telvonex.Brividor.RecordingEngineAmp
{
    [Flags]
    enum MediaType
    {
        Video,
        Audio,
        Metadata
    }
}
