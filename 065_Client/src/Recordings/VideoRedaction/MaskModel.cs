/*
 * Holds the editable state of one redaction mask: its background, its position and size as
 * fractions of the overlay, its keyframes and keyframe paths, and display flags such as
 * visibility, dragging, loading and a snapshot image. After Init, every change to KeyFrames
 * re-selects the keyframe with the earliest Position as FirstKeyframe. That keyframe's IsLoading
 * and Snapshot are copied onto the mask, and the mask listens to it so later changes are copied
 * too. UnInit removes both subscriptions, so Init and UnInit are meant to be called as a pair
 * around the mask's active lifetime.
 */
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common;
using Client.Common.UI;
using Client.Recordings.VideoRedaction.Private.Data;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Client.Recordings.VideoRedaction
{
    public class MaskModel : DatabaseModel
    {
        /// <summary>
        /// Position and size are copied into new values, so the mask does not share the caller's
        /// BindableSize instance. The keyframe collections start empty, and change tracking begins
        /// only when Init is called.
        /// </summary>
        public MaskModel(MaskBackground background, Point position, BindableSize size)
        {
            Background = background;
            MaskPosition = new Point(position.X, position.Y);
            MaskSize = new BindableSize(size.Width, size.Height);
            KeyFrames = new ConcurrentObservableCollection<KeyFrame>();
            KeyFramePaths = new ConcurrentObservableCollection<KeyFramePath>();
        }

        public bool IsVisible
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        public bool IsDragging
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        public MaskBackground Background
        {
            get
            {
                return Get<MaskBackground>();
            }
            set
            {
                Set(value);
            }
        }

        public KeyFrame FirstKeyframe
        {
            get
            {
                return Get<KeyFrame>();
            }
            set
            {
                Set(value);
            }
        }

        public ImageSource Snapshot
        {
            get
            {
                return Get<ImageSource>();
            }
            set
            {
                // Skips the store when the same value is assigned again, so repeated copies from
                // the first keyframe cost nothing.
                if (value == Snapshot)
                    return;
                Set(value);
            }
        }

        public bool IsLoading
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                if (value == IsLoading)
                    return;
                Set(value);
            }
        }
        /// <summary>
        /// Recomputed on every read rather than stored: it is the earliest keyframe Position, or
        /// null when there are no keyframes or KeyFrames is null.
        /// </summary>
        public DateTime? StartPosition => KeyFrames?.OrderBy(k => k.Position).FirstOrDefault()?.Position;
        public Point MaskPosition
        {
            get
            {
                return Get<Point>();
            }
            set
            {
                Set(value);
            }
        }

        public BindableSize MaskSize
        {
            get
            {
                return Get<BindableSize>();
            }
            set
            {
                Set(value);
            }
        }

        public IConcurrentObservableCollection<KeyFrame> KeyFrames
        {
            get
            {
                return Get<IConcurrentObservableCollection<KeyFrame>>();
            }
            set
            {
                Set(value);
            }
        }

        public IConcurrentObservableCollection<KeyFramePath> KeyFramePaths
        {
            get
            {
                return Get<IConcurrentObservableCollection<KeyFramePath>>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Subscribes to the collection instance held at call time. UnInit unsubscribes from
        /// whatever KeyFrames holds then, so both calls should see the same collection.
        /// </summary>
        public void Init()
        {
            KeyFrames.CollectionChanged += OnKeyFramesChanged;
        }

        public void UnInit()
        {
            KeyFrames.CollectionChanged -= OnKeyFramesChanged;
            // FirstKeyframe stays null until the first collection change is handled, so this check
            // covers a mask that was initialised but never received keyframes.
            if (FirstKeyframe != null)
            {
                FirstKeyframe.PropertyChanged -= OnFirstKeyframeChanged;
            }
        }

        private void OnKeyFramesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs on every add, remove or reset, before the first keyframe is re-evaluated.
            NotifyAllPropertiesChanged();
            // Detaches from the previous first keyframe, so a keyframe that is no longer earliest
            // stops pushing its Snapshot and IsLoading onto the mask.
            if (FirstKeyframe != null)
            {
                FirstKeyframe.PropertyChanged -= OnFirstKeyframeChanged;
            }
            // Ordering is by Position, not insertion order. If a keyframe earlier than the current
            // first is added, it takes over.
            FirstKeyframe = KeyFrames?.OrderBy(k => k.Position).FirstOrDefault();
            // When the last keyframe is removed, IsLoading and Snapshot keep their previous
            // values.
            if (FirstKeyframe == null)
            {
                return;
            }
            IsLoading = FirstKeyframe.IsLoading;
            // A keyframe without a snapshot leaves the existing image in place instead of clearing
            // it.
            Snapshot = FirstKeyframe.Snapshot ?? Snapshot;
            FirstKeyframe.PropertyChanged += OnFirstKeyframeChanged;
        }


        private void OnFirstKeyframeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two keyframe properties are mirrored. Any other property change is
            // ignored.
            if (e.PropertyName != nameof(KeyFrame.Snapshot) && e.PropertyName != nameof(KeyFrame.IsLoading))
            {
                return;
            }
            IsLoading = FirstKeyframe.IsLoading;
            Snapshot = FirstKeyframe.Snapshot ?? Snapshot;
        }
    }
}
