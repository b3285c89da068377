/*
 * Holds the view state of one redaction box: its masking effect, position, size and key frames,
 * plus KeyFramePath objects that link each key frame to its neighbour in time. Once OnLoaded runs,
 * every change to KeyFrames is replayed into KeyFramePaths. After each change the earliest key
 * frame becomes FirstKeyframe, gets the start-point flag, and has its Snapshot and IsLoading
 * mirrored onto the box. HasEndPoint decides whether the latest key frame carries the end-point
 * flag. Edits made before OnLoaded are only caught up by its initial replay, and OnUnloaded
 * detaches both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI;
using Client.Recordings.VideoRedaction.Private.Data;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using Telvonex.MediaEngine.Redaction.Data;
using MaskingEffect = WindowsClientApi.Video.Recording.MaskingEffect;

namespace Client.Recordings.VideoRedaction;

public class BoundingBoxModel : ViewModelBase
{
    public BoundingBoxModel(int id, MaskingEffect maskingEffect, Point position, BindableSize size)
    {
        Id = id;
        MaskingEffect = maskingEffect;
        BoundingBoxPosition = new Point(position.X, position.Y);
        // A new BindableSize is built from the given width and height, so this box does not share
        // the caller's size object.
        Size = new BindableSize(size.Width, size.Height);
        // Both collections start empty; paths are only built from key frames once OnLoaded
        // subscribes.
        KeyFrames = new ConcurrentObservableCollection<KeyFrame>();
        KeyFramePaths = new ConcurrentObservableCollection<KeyFramePath>();
    }

    public int Id
    {
        get => Get<int>();
        set => Set(value);
    }

    public bool IsVisible
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsDragging
    {
        get => Get<bool>();
        set => Set(value);
    }

    public MaskingEffect MaskingEffect
    {
        get => Get<MaskingEffect>();
        set => Set(value);
    }

    public KeyFrame FirstKeyframe
    {
        get => Get<KeyFrame>();
        set => Set(value);
    }

    public ImageSource Snapshot
    {
        get => Get<ImageSource>();
        set
        {
            if (value == Snapshot)
            {
                return;
            }

            Set(value);
        }
    }

    public bool IsLoading
    {
        get => Get<bool>();
        set
        {
            if (value == IsLoading)
            {
                return;
            }

            Set(value);
        }
    }

    /// <summary>
    /// Earliest key frame position, or null when there are no key frames; it has no setter, so
    /// bindings see changes through NotifyAllPropertiesChanged in OnKeyFramesChanged.
    /// </summary>
    public DateTime? StartPosition => KeyFrames?
        .OrderBy(k => k.Position)
        .FirstOrDefault()?.Position;

    public Point BoundingBoxPosition
    {
        get => Get<Point>();
        set => Set(value);
    }

    public BindableSize Size
    {
        get => Get<BindableSize>();
        set => Set(value);
    }

    public IConcurrentObservableCollection<KeyFrame> KeyFrames
    {
        get => Get<IConcurrentObservableCollection<KeyFrame>>();
        set => Set(value);
    }

    public IConcurrentObservableCollection<KeyFramePath> KeyFramePaths
    {
        get => Get<IConcurrentObservableCollection<KeyFramePath>>();
        set => Set(value);
    }

    public bool HasEndPoint
    {
        get => Get<bool>();
        set
        {
            // Setting the value moves or clears the end-point flag on the key frames at once, not
            // only on the next collection change.
            Set(value);
            SetEndPoint();
        }
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
        KeyFrames.CollectionChanged += OnKeyFramesChanged;
        // Existing key frames are replayed as one Add. For frames at 10 s, 20 s and 30 s this
        // gives path (10,20), then (20,30); the third pass finds (20,30) already there and skips
        // it.
        OnKeyFramesChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
            KeyFrames.ToList()));
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        KeyFrames.CollectionChanged -= OnKeyFramesChanged;

        if (FirstKeyframe != null)
        {
            FirstKeyframe.PropertyChanged -= OnFirstKeyframeChanged;
        }
    }

    private void OnKeyFramesChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Removals are handled before adds, and a Replace runs both: the old item's paths are
        // joined up first, so the new item then takes its place between the same neighbours.
        var newItems = e.NewItems?.Cast<KeyFrame>() ?? new List<KeyFrame>();
        var oldItems = e.OldItems?.Cast<KeyFrame>() ?? new List<KeyFrame>();

        foreach (var oldItem in oldItems)
        {
            RemoveKeyPaths(oldItem);
        }

        foreach (var newItem in newItems)
        {
            AddKeyPaths(newItem);
        }

        // Refreshes computed properties such as StartPosition after the paths change.
        NotifyAllPropertiesChanged();

        // The old first frame is unsubscribed before re-picking, so at most one key frame is
        // listened to.
        if (FirstKeyframe != null)
        {
            FirstKeyframe.PropertyChanged -= OnFirstKeyframeChanged;
        }

        FirstKeyframe = KeyFrames?.OrderBy(k => k.Position).FirstOrDefault();

        // With no key frames left, the old flags, IsLoading and Snapshot keep their last values.
        if (FirstKeyframe == null)
        {
            return;
        }

        SetStartPoint();
        SetEndPoint();
        IsLoading = FirstKeyframe.IsLoading;
        // Keeps the current image when the first frame has no snapshot yet.
        Snapshot = FirstKeyframe.Snapshot ?? Snapshot;
        FirstKeyframe.PropertyChanged += OnFirstKeyframeChanged;
    }

    /// <summary>
    /// Keeps the end-point flag on the latest key frame while HasEndPoint is true, and clears it
    /// otherwise.
    /// </summary>
    private void SetEndPoint()
    {
        var oldEndPoint = KeyFrames?.FirstOrDefault(k => k.IsEndPoint);

        if (!HasEndPoint)
        {
            if (oldEndPoint != null)
            {
                oldEndPoint.IsEndPoint = false;
            }

            return;
        }

        var lastkeyframe = KeyFrames.OrderBy(k => k.Position).LastOrDefault();

        // Nothing changes when the flag already sits on the latest frame.
        if (oldEndPoint == lastkeyframe)
        {
            return;
        }

        if (oldEndPoint != null)
        {
            oldEndPoint.IsEndPoint = false;
        }

        lastkeyframe.IsEndPoint = true;
    }

    /// <summary>
    /// Only called after FirstKeyframe was checked for null; moves the start-point flag onto it.
    /// </summary>
    private void SetStartPoint()
    {
        var oldStartPoint = KeyFrames?.FirstOrDefault(k => k.IsStartPoint);

        if (oldStartPoint == FirstKeyframe)
        {
            return;
        }

        if (oldStartPoint != null)
        {
            oldStartPoint.IsStartPoint = false;
        }

        FirstKeyframe.IsStartPoint = true;
    }

    private void OnFirstKeyframeChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Other property changes on the first frame do not affect the box.
        if (e.PropertyName != nameof(KeyFrame.Snapshot) && e.PropertyName != nameof(KeyFrame.IsLoading))
        {
            return;
        }

        IsLoading = FirstKeyframe.IsLoading;
        Snapshot = FirstKeyframe.Snapshot ?? Snapshot;
    }

    /// <summary>
    /// Neighbours are found by strict position comparison, so the result is the same whether or not
    /// the removed frame is still in KeyFrames. Removing 20 from 10, 20, 30 stretches (10,20) to
    /// (10,30) and drops (20,30); removing the last frame 30 drops (20,30); removing the first
    /// frame 10 drops (10,20).
    /// </summary>
    private void RemoveKeyPaths(KeyFrame keyFrame)
    {
        // Find the Key frames that directly come before and after this key frame.
        var sortedKeyframes = KeyFrames.ToList().OrderBy(k => k.Position);
        var kfBefore = sortedKeyframes.LastOrDefault(k => k.Position < keyFrame.Position);
        var kfAfter = sortedKeyframes.FirstOrDefault(k => k.Position > keyFrame.Position);
        var pathWithRemovedKeyframeAsFirst =
            KeyFramePaths.FirstOrDefault(p => ReferenceEquals(p.FirstKeyFrame, kfBefore));
        var pathWithRemovedKeyframeAsSecond =
            KeyFramePaths.FirstOrDefault(p => ReferenceEquals(p.SecondKeyFrame, kfAfter));

        if (pathWithRemovedKeyframeAsFirst != null && pathWithRemovedKeyframeAsSecond != null)
        {
            pathWithRemovedKeyframeAsFirst.SecondKeyFrame = kfAfter;
            KeyFramePaths.Remove(pathWithRemovedKeyframeAsSecond);
        }
        else if (pathWithRemovedKeyframeAsFirst != null)
        {
            KeyFramePaths.Remove(pathWithRemovedKeyframeAsFirst);
        }
        else if (pathWithRemovedKeyframeAsSecond != null)
        {
            KeyFramePaths.Remove(pathWithRemovedKeyframeAsSecond);
        }
    }

    /// <summary>
    /// Inserting between two frames retargets the path from the earlier neighbour to end at the new
    /// frame and adds a path to the later one: adding 20 to 10 and 30 turns (10,30) into (10,20)
    /// plus (20,30). At either end only one path to the single neighbour is added, and a lone frame
    /// gets none.
    /// </summary>
    private void AddKeyPaths(KeyFrame keyFrame)
    {
        var sortedKeyframes = KeyFrames.ToList().OrderBy(k => k.Position);
        var kfBefore = sortedKeyframes.LastOrDefault(k => k.Position < keyFrame.Position);
        var kfAfter = sortedKeyframes.FirstOrDefault(k => k.Position > keyFrame.Position);

        var pathWithKeyframeAsFirst = KeyFramePaths.FirstOrDefault(p => ReferenceEquals(p.FirstKeyFrame, kfBefore));

        if (kfBefore != null && kfAfter != null)
        {
            if (pathWithKeyframeAsFirst != null)
            {
                pathWithKeyframeAsFirst.SecondKeyFrame = keyFrame;
            }

            AddKeyPath(keyFrame, kfAfter);
        }
        else if (kfBefore != null)
        {
            AddKeyPath(kfBefore, keyFrame);
        }
        else if (kfAfter != null)
        {
            AddKeyPath(keyFrame, kfAfter);
        }
    }

    /// <summary>
    /// Duplicates are detected by position, not by reference, so two paths between the same two
    /// instants never both exist.
    /// </summary>
    private void AddKeyPath(KeyFrame firstKeyFrame, KeyFrame secondKeyFrame)
    {
        if (KeyFramePaths.Contains(p =>
                p.FirstKeyFrame.Position == firstKeyFrame.Position && p.SecondKeyFrame.Position == secondKeyFrame.Position))
        {
            return;
        }

        KeyFramePaths.Add(new KeyFramePath(firstKeyFrame, secondKeyFrame));
    }
}
