/*
 * Keeps per-camera scrubbing data under a Guid: the camera, a callback that receives encoded
 * frames, and two settable flags for whether it is scrubbing and whether it is expanded.
 */
using System;
using Client.Common.Cameras.Data;

namespace Client.Recording.Scrubbing.Private
{
    internal class CameraState
    {
        public CameraState(Guid id, CameraModel camera, Action<EncodedScrubbingFrameEventArgs> updateScrubbingFrame)
        {
            Id = id;
            Camera = camera;
            UpdateScrubbingFrame = updateScrubbingFrame;
        }

        public Guid Id { get; }

        public CameraModel Camera { get; }

        public Action<EncodedScrubbingFrameEventArgs> UpdateScrubbingFrame { get; }

        public bool IsScrubbing { get; set; }

        public bool IsExpanded { get; set; }
    }
}
