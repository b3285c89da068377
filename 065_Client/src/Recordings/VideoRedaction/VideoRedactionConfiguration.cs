/*
 * Holds the editable redaction state for one camera: a background masking effect plus bounding
 * boxes, each carrying key frames. VideoRedactionChanged is raised whenever one of the tracked
 * changes happens. Subscribe attaches handlers to the current boxes and key frames. The collection
 * handlers then keep those handlers attached as boxes or key frames are added or removed, and
 * UnSubscribe detaches them again. IsVideoRedacted is recomputed only when the background effect
 * is set or the box collection changes.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cameras.Data;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using Telvonex.MediaEngine.Redaction.Data;
using MaskingEffect = WindowsClientApi.Video.Recording.MaskingEffect;

namespace Client.Recordings.VideoRedaction
{
    public class VideoRedactionConfiguration : Notifier
    {
        public VideoRedactionConfiguration(CameraModel camera)
        {
            BoundingBoxes = new ConcurrentObservableCollection<BoundingBoxModel>();
            MetadataBoundingBoxDictionary = new();
            Camera = camera;
            // This must come after the BoundingBoxes assignment, because the setter calls
            // HasAnyMaskingEffect, which enumerates BoundingBoxes. The setter leaves
            // IsVideoRedacted false, since the effect is the default and there are no boxes.
            BackgroundMaskingEffect = DefaultBackgroundMaskingEffect;
        }

        public event EventHandler? VideoRedactionChanged;

        /// <summary>
        /// Every assignment, even of an unchanged value, recomputes IsVideoRedacted and raises
        /// VideoRedactionChanged.
        /// </summary>
        public MaskingEffect BackgroundMaskingEffect
        {
            get => Get<MaskingEffect>();

            set
            {
                Set(value);
                IsVideoRedacted = HasAnyMaskingEffect();
                VideoRedactionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IConcurrentObservableCollection<BoundingBoxModel> BoundingBoxes
        {
            get => Get<IConcurrentObservableCollection<BoundingBoxModel>>();
            set => Set(value);
        }

        public BoundingBoxModel? SelectedBoundingBox
        {
            get => Get<BoundingBoxModel?>();
            set => Set(value);
        }

        public CameraModel Camera { get; }

        public bool IsVideoRedacted
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Dictionary<int, BoundingBoxModel> MetadataBoundingBoxDictionary { get; }

        /// <summary>
        /// Blur is the baseline: a Blur background with no boxes counts as not redacted.
        /// </summary>
        public static MaskingEffect DefaultBackgroundMaskingEffect { get; } = MaskingEffect.Blur;

        /// <summary>
        /// Hooks the collection instance present at call time, plus every box and key frame in it.
        /// Replacing BoundingBoxes afterwards does not move the handlers, and calling this twice
        /// without UnSubscribe attaches each handler twice.
        /// </summary>
        public void Subscribe()
        {
            BoundingBoxes.CollectionChanged += OnBoundingBoxesCollectionChanged;
            foreach (var boundingBox in BoundingBoxes)
            {
                boundingBox.KeyFrames.CollectionChanged += OnKeyFrameCollectionChanged;
                boundingBox.PropertyChanged += OnBoundingBoxPropertyChanged;
                foreach (var keyFrame in boundingBox.KeyFrames)
                    keyFrame.PropertyChanged += OnKeyFramePropertyChanged;
            }
        }

        public void UnSubscribe()
        {
            BoundingBoxes.CollectionChanged -= OnBoundingBoxesCollectionChanged;
            foreach (var boundingBox in BoundingBoxes)
            {
                boundingBox.KeyFrames.CollectionChanged -= OnKeyFrameCollectionChanged;
                boundingBox.PropertyChanged -= OnBoundingBoxPropertyChanged;
                foreach (var keyFrame in boundingBox.KeyFrames)
                    keyFrame.PropertyChanged -= OnKeyFramePropertyChanged;
            }
        }

        /// <summary>
        /// Only the background effect and the box count matter here, not key frames or per-box
        /// effects. For example, Blur with zero boxes gives false, while Pixelate with zero boxes,
        /// or Blur with one box, gives true.
        /// </summary>
        private bool HasAnyMaskingEffect()
        {
            return BackgroundMaskingEffect != DefaultBackgroundMaskingEffect || BoundingBoxes.Any();
        }

        /// <summary>
        /// Removed boxes and their key frames are unhooked before added ones are hooked, so a
        /// replace moves handlers from the old item to the new one. Only boxes listed in OldItems
        /// or NewItems are touched.
        /// </summary>
        private void OnBoundingBoxesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems.Cast<BoundingBoxModel>())
                {
                    oldItem.KeyFrames.CollectionChanged -= OnKeyFrameCollectionChanged;
                    oldItem.PropertyChanged -= OnBoundingBoxPropertyChanged;

                    foreach (var keyFrame in oldItem.KeyFrames)
                        keyFrame.PropertyChanged -= OnKeyFramePropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems.Cast<BoundingBoxModel>())
                {
                    newItem.KeyFrames.CollectionChanged += OnKeyFrameCollectionChanged;
                    newItem.PropertyChanged += OnBoundingBoxPropertyChanged;

                    foreach (var keyFrame in newItem.KeyFrames)
                        keyFrame.PropertyChanged += OnKeyFramePropertyChanged;
                }
            }

            // The box count may have crossed zero, so the flag is refreshed before listeners are
            // told.
            IsVideoRedacted = HasAnyMaskingEffect();
            VideoRedactionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adding or removing a key frame cannot change IsVideoRedacted, so only the event is
        /// raised.
        /// </summary>
        private void OnKeyFrameCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems.Cast<KeyFrame>())
                    oldItem.PropertyChanged -= OnKeyFramePropertyChanged;
            }

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems.Cast<KeyFrame>())
                    newItem.PropertyChanged += OnKeyFramePropertyChanged;
            }

            VideoRedactionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Of all box property changes, only MaskingEffect is forwarded.
        /// </summary>
        private void OnBoundingBoxPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "MaskingEffect")
                return;

            VideoRedactionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every key frame property change except IsEndPoint is forwarded, including a null or
        /// empty PropertyName.
        /// </summary>
        private void OnKeyFramePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEndPoint")
                return;

            VideoRedactionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
