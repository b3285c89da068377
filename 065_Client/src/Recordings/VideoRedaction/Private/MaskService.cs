/*
 * Keeps the masks for one camera's clip and builds their keyframes through an injected provider
 * that creates a keyframe for a camera at a given time. A new mask spans from the chosen time to
 * the clip end; setting an end point cuts the span short, and removing it reopens the span to the
 * clip end.
 */
namespace Client.Recordings.VideoRedaction.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Client.Recordings.VideoRedaction.Private.Data;
    using Common;

    public class MaskService : Notifier, IMaskService
    {
        private readonly Func<CameraId, DateTime, KeyFrame> keyFrameProvider;
        private readonly CameraId cameraId;
        private readonly DateTime clipEndTime;

        public IConcurrentObservableCollection<MaskModel> Masks { get; } = new ConcurrentObservableCollection<MaskModel>();

        public MaskService(CameraId cameraId, DateTime clipEndTime, Func<CameraId, DateTime, KeyFrame> keyFrameProvider)
        {
            this.keyFrameProvider = keyFrameProvider;
            this.cameraId = cameraId;
            this.clipEndTime = clipEndTime;
        }

        public void AddMask(MaskBackground background, DateTime time)
        {
            var mask = new MaskModel(background);

            // The start keyframe is added first, so MaskModel.Snapshot and Position report the
            // start.
            var initialKeyframe = this.keyFrameProvider.Invoke(cameraId, time);
            initialKeyframe.IsStartPoint = true;

            mask.KeyFrames.Add(initialKeyframe);
            mask.KeyFrames.Add(this.keyFrameProvider.Invoke(cameraId, this.clipEndTime));

            this.Masks.Add(mask);
        }

        public void SetEndPoint(MaskModel mask, DateTime time)
        {
            // Matching uses exact time equality, so a time differing by any amount creates a new
            // keyframe. Example: keyframes at 10:00 (start) and clip end 10:05; setting the end at
            // 10:02 adds a 10:02 keyframe, marks it, and the loop below drops 10:05.
            var endKeyframe = mask.KeyFrames.FirstOrDefault(m => m.Position == time);
            if (endKeyframe == null)
            {
                endKeyframe = this.keyFrameProvider.Invoke(cameraId, time);
                mask.KeyFrames.Add(endKeyframe);
            }
            
            endKeyframe.IsEndPoint = true;

            // ToList copies the matches first, so the collection is not modified while the query
            // enumerates it.
            var toBeremoved = mask.KeyFrames.Where(m => m.Position > time).ToList();
            foreach (var m in toBeremoved)
            {
                mask.KeyFrames.Remove(m);
            }
        }

        public void RemoveEndPoint(MaskModel mask, DateTime time)
        {
            var endKeyframe = mask.KeyFrames.FirstOrDefault(m => m.Position == time);
            if (endKeyframe == null)
            {
                return;
            }

            endKeyframe.IsEndPoint = false;
            // Appends a fresh clip-end keyframe so the mask again runs to the end of the clip.
            mask.KeyFrames.Add(this.keyFrameProvider.Invoke(cameraId, this.clipEndTime));
        }

        public void RemoveMask(MaskModel mask)
        {
            this.Masks.Remove(mask);
        }
    }
}
