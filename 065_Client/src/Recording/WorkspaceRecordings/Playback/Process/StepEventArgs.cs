/*
 * Carries a step request raised by PlaybackClockDO.Step: which view frame to step, and by how many
 * frames.
 */
using System;
using Client.LiveView.Views.Data;

namespace Client.Recording.WorkspaceRecordings.Playback.Process
{
    public class StepEventArgs : EventArgs
    {
        public StepEventArgs(PlaybackViewFrame viewFrame, uint frames)
        {
            ViewFrame = viewFrame;
            Frames = frames;
        }

        public PlaybackViewFrame ViewFrame { get; private set; }

        public uint Frames { get; private set; }
    }
}
