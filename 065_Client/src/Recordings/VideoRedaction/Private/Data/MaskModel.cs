/*
 * Holds one redaction mask: its background mode and a collection of keyframes, with the mask's
 * preview image and time read from the first keyframe.
 */
namespace Client.Recordings.VideoRedaction.Private.Data
{
    using System;
    using System.Linq;
    using System.Windows.Media;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Client.Common;

    public class MaskModel : DatabaseModel
    {
        public IConcurrentObservableCollection<KeyFrame> KeyFrames { get; } = new ConcurrentObservableCollection<KeyFrame>();

        public MaskModel(MaskBackground background)
        {
            Background = background;
        }

        public MaskBackground Background
        {
            get { return Get<MaskBackground>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Both this and Position are null when there are no keyframes; after MaskService.AddMask
        /// the first entry is the start keyframe.
        /// </summary>
        public ImageSource Snapshot => KeyFrames?.FirstOrDefault()?.Snapshot;

        public DateTime? Position => KeyFrames?.FirstOrDefault()?.Position;
    }
}
