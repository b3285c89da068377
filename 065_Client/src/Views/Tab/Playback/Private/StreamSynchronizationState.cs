/*
 * Lists the synchronization states, with None as the default value.
 */
namespace Client.Views.Tab.Playback.Private;

internal enum StreamSynchronizationState
{
    None,
    Buffering,
    Adding
}
