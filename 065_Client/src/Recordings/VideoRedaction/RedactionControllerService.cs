/*
 * Keeps three views of video redaction in step: the configuration's BoundingBoxModel list, each
 * box's KeyFrame list, and the native IRedactionController. Most mutating methods change the model
 * first and then push the same values to the controller. Every controller call is
 * null-conditional, so the models still change when no controller is attached. Removals that
 * discard several key frames or boxes first ask the user through the view service, and a declined
 * dialog leaves everything unchanged. Box geometry between key frames is interpolated linearly
 * from the nearest key frames, and sizes are changed through RedactionControllerHelper.
 */
namespace Client.Recordings.VideoRedaction
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.MediaEngine.Redaction;
    using Telvonex.MediaEngine.Redaction.Data;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using CA.Core.Properties;
    using Client.Common.Cameras.Data;
    using Client.Common.UI;
    using Client.Common.Telemetering;
    using Client.Properties;
    using WindowsClientApi.Video.Recording;
    using WindowsClientApi.Video.Cameras;
    using WindowsClientApi.Video.Bookmarks;
    using MaskingEffect = WindowsClientApi.Video.Recording.MaskingEffect;

    [SingleInstance]
    public class RedactionControllerService
    {
        /// <summary>
        /// Fraction of the current length added to or removed from each side per resize step, so
        /// one step changes a 0.2 width by 0.012.
        /// </summary>
        private const double Delta = 0.03d;
        private readonly IViewService viewService;
        /// <summary>
        /// Builds a KeyFrame from a camera, a time and a bounding box id.
        /// </summary>
        private readonly Func<CameraModel, DateTime, int?, KeyFrame> keyFrameProvider;

        public RedactionControllerService(IViewService viewService, Func<CameraModel, DateTime, int?, KeyFrame> keyFrameProvider)
        {
            this.viewService = viewService;
            this.keyFrameProvider = keyFrameProvider;
        }

        /// <summary>
        /// Returns null and changes nothing if the controller is null or creates no box. Otherwise
        /// the new box takes its starting geometry from its first key frame, which is registered
        /// with both the controller and the configuration.
        /// </summary>
        public BoundingBoxModel AddBoundingBox(IRedactionController redactionController, MaskingEffect maskingEffect, VideoRedactionConfiguration configuration, DateTime time, Point? initialPosition = null, Size? initialSize = null)
        {
            var boundingBoxId = redactionController?.CreateBoundingBox(maskingEffect.ToMaskingEffect()) ?? null;
            if (boundingBoxId is null)
            {
                return null;
            }

            var keyFrame = this.keyFrameProvider.Invoke(configuration.Camera, time, boundingBoxId);
            // Size is applied before position because centering clamps against the size.
            this.SetSizeAndPosition(keyFrame, initialSize, initialPosition);
            var boundingBox = new BoundingBoxModel((int)boundingBoxId, maskingEffect, keyFrame.BoundingBoxPosition, (BindableSize)keyFrame.Size);
            boundingBox.KeyFrames.Add(keyFrame);
            redactionController?.AddOrReplaceKeyFrame((int)boundingBoxId, time, keyFrame.BoundingBoxPosition.X, keyFrame.BoundingBoxPosition.Y, keyFrame.Size.Width, keyFrame.Size.Height);
            configuration.BoundingBoxes.Add(boundingBox);
            return boundingBox;
        }

        /// <summary>
        /// Sends the box's current geometry to the controller only, with no KeyFrame added to the
        /// model.
        /// </summary>
        public void AddUnsyncedKeyFrame(IRedactionController redactionController, BoundingBoxModel boundingBox, DateTime time)
        {
            redactionController?.AddOrReplaceKeyFrame(boundingBox.Id, time, boundingBox.BoundingBoxPosition.X, boundingBox.BoundingBoxPosition.Y, boundingBox.Size.Width, boundingBox.Size.Height);
        }

        public void AddOrUpdateKeyFrame(IRedactionController redactionController, BoundingBoxModel boundingBox, VideoRedactionConfiguration configuration, DateTime time, Point? initialPosition = null, Size? initialSize = null, bool redrawFrame = true)
        {
            // Matches a key frame strictly within 50 ms either side of time, so a key frame 49 ms
            // away is reused and one 50 ms away is not.
            var keyFrame = boundingBox.KeyFrames.FirstOrDefault(k => k.Position < time + TimeSpan.FromMilliseconds(50) && k.Position > time - TimeSpan.FromMilliseconds(50));
            if (keyFrame != null)
            {
                keyFrame.BoundingBoxPosition = initialPosition ?? boundingBox.BoundingBoxPosition;
                keyFrame.Size = initialSize ?? (Size)boundingBox.Size;
            }
            else
            {
                keyFrame = this.keyFrameProvider.Invoke(configuration.Camera, time, boundingBox.Id);
                keyFrame.BoundingBoxPosition = initialPosition ?? boundingBox.BoundingBoxPosition;
                keyFrame.Size = initialSize ?? (Size)boundingBox.Size;

                boundingBox.KeyFrames.Add(keyFrame);

                // A newly keyed box is shown even if it was outside its visible range.
                boundingBox.IsVisible = true;
            }

            redactionController?.AddOrReplaceKeyFrame(boundingBox.Id, keyFrame.Position, keyFrame.BoundingBoxPosition.X, keyFrame.BoundingBoxPosition.Y, keyFrame.Size.Width, keyFrame.Size.Height, redrawFrame);
        }

        /// <summary>
        /// The background masking effect is reset only when every box was removed or there were
        /// none, and it is left as is when the user declines.
        /// </summary>
        public void RemoveVideoRedaction(IViewModelBase owner, IRedactionController redactionController, VideoRedactionConfiguration configuration)
        {
            if (configuration is null || !this.TryRemoveAllBoundingBoxes(owner, redactionController, configuration))
            {
                return;
            }

            this.SetBackgroundMaskingEffect(redactionController, VideoRedactionConfiguration.DefaultBackgroundMaskingEffect, configuration);
        }

        public bool TryRemoveAllBoundingBoxes(IViewModelBase owner, IRedactionController redactionController, VideoRedactionConfiguration configuration)
        {
            // An empty list needs no confirmation and counts as success.
            if (!configuration.BoundingBoxes.Any())
            {
                return true;
            }

            var messageBoxResult = this.viewService.ShowMessageBoxWithTelemetry(owner, Resources.RemoveAllBoundingBoxesWarning, Resources.RemoveBoundingBox, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.RemoveAllBoundingBoxes);
            if (messageBoxResult != MessageBoxResult.Yes)
            {
                return false;
            }

            // Controller boxes are deleted before the model lists are cleared, because each
            // deletion needs the box id.
            foreach (var boundingBox in configuration.BoundingBoxes)
            {
                redactionController?.DeleteBoundingBox(boundingBox.Id);
            }

            configuration.BoundingBoxes.Clear();
            configuration.MetadataBoundingBoxDictionary.Clear();
            return true;
        }

        public void IncreaseBoundingBoxesSizes(IRedactionController redactionController, IEnumerable<BoundingBoxModel> boundingBoxes)
        {
            this.ChangeBoundingBoxesSizes(redactionController, boundingBoxes, Delta);
        }

        public void DecreaseBoundingBoxesSizes(IRedactionController redactionController, IEnumerable<BoundingBoxModel> boundingBoxes)
        {
            this.ChangeBoundingBoxesSizes(redactionController, boundingBoxes, -Delta);
        }

        public void SetTranslucentMaskingEffect(IRedactionController redactionController, bool useTranslucency)
        {
            redactionController?.SetMaskingEffectOpacity(useTranslucency ? 0.5f : 1.0f);
        }

        /// <summary>
        /// Affects the controller only, with the model's key frames untouched.
        /// </summary>
        public void RemoveUnsyncedKeyFrame(IRedactionController redactionController, BoundingBoxModel boundingBox, DateTime position)
        {
            redactionController?.DeleteKeyFrame(boundingBox.Id, position);
        }

        public void RemoveKeyFrame(IViewModelBase owner, IRedactionController redactionController, BoundingBoxModel boundingBox, VideoRedactionConfiguration configuration, KeyFrame keyFrame)
        {
            if (!boundingBox.KeyFrames.Contains(keyFrame))
            {
                return;
            }

            // Removing the last key frame removes the whole box, and because only one box is
            // passed, the single-box confirmation is shown. Declining leaves the key frame in
            // place.
            if (boundingBox.KeyFrames.Count() == 1)
            {
                this.RemoveBoundingBoxes(owner, redactionController, new List<BoundingBoxModel> { boundingBox }, configuration);
                return;
            }

            boundingBox.KeyFrames.Remove(keyFrame);
            redactionController?.DeleteKeyFrame(boundingBox.Id, keyFrame.Position);
        }

        /// <summary>
        /// A null box may always take an end point. Otherwise an end point can be set unless one is
        /// already at exactly this time, and a box with no end point compares null to time, so it
        /// returns true.
        /// </summary>
        public bool CanSetEndPoint(BoundingBoxModel boundingBox, DateTime time)
        {
            if (boundingBox is null)
            {
                return true;
            }

            var endPointTime = boundingBox.KeyFrames?.FirstOrDefault(m => m.IsEndPoint)?.Position;
            var dateTime = time;
            return endPointTime != dateTime;
        }

        /// <summary>
        /// True only when the end point sits exactly at time, and false for a null box.
        /// </summary>
        public bool CanRemoveEndPoint(BoundingBoxModel boundingBox, DateTime time)
        {
            if (boundingBox is null)
            {
                return false;
            }

            var endPointTime = boundingBox.KeyFrames?.FirstOrDefault(m => m.IsEndPoint)?.Position;
            var dateTime = time;
            return endPointTime == dateTime;
        }

        public void SetEndPoint(IViewModelBase owner, IRedactionController redactionController, BoundingBoxModel boundingBox, VideoRedactionConfiguration configuration, DateTime time)
        {
            // Key frames strictly after time are copied to a list, because the loop below removes
            // them from the same collection.
            var keyFramesToDelete = boundingBox.KeyFrames.Where(m => m.Position > time).ToList();

            if (keyFramesToDelete.Count >= 1)
            {
                // The confirmation names the new end time in local long-time form.
                var timeString = time.ToLocalTime().ToLongTimeString();

                var messageBoxResult = this.viewService.ShowMessageBoxWithTelemetry(
                    owner,
                    Resources.VideoRedaction_SetEndpoint_Warning.FormatUI(timeString),
                    Resources.VideoRedaction_SetEndpoint_Title,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.SettingEndpointWillRemoveKeyFrames);

                if (messageBoxResult != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            foreach (var keyFrame in keyFramesToDelete)
            {
                boundingBox.KeyFrames.Remove(keyFrame);
                redactionController?.DeleteKeyFrame(boundingBox.Id, keyFrame.Position);
            }

            // A key frame exactly at time is reused as the end point. Otherwise one is created
            // from the box's current size and position.
            var existingEndPoint = boundingBox.KeyFrames.FirstOrDefault(m => m.Position == time);
            if (existingEndPoint is null)
            {
                existingEndPoint = this.keyFrameProvider(configuration.Camera, time, boundingBox.Id);
                existingEndPoint.Size = (Size)boundingBox.Size;
                existingEndPoint.BoundingBoxPosition = boundingBox.BoundingBoxPosition;

                boundingBox.KeyFrames.Add(existingEndPoint);
            }

            boundingBox.HasEndPoint = true;

            redactionController?.AddOrReplaceKeyFrame(boundingBox.Id, existingEndPoint.Position, existingEndPoint.BoundingBoxPosition.X, existingEndPoint.BoundingBoxPosition.Y, existingEndPoint.Size.Width, existingEndPoint.Size.Height);
            redactionController?.SetBoundingBoxHasEndPoint(boundingBox.Id, true);
        }

        /// <summary>
        /// Does nothing unless a key frame sits exactly at time. Only the end-point flag is
        /// cleared, and that key frame stays.
        /// </summary>
        public void RemoveEndPoint(IRedactionController redactionController, BoundingBoxModel boundingBox, DateTime time)
        {
            var existingEndPoint = boundingBox.KeyFrames.FirstOrDefault(m => m.Position == time);
            if (existingEndPoint is null)
            {
                return;
            }

            boundingBox.HasEndPoint = false;
            redactionController?.SetBoundingBoxHasEndPoint(boundingBox.Id, false);
        }

        public void RemoveBoundingBoxes(IViewModelBase owner, IRedactionController redactionController, IEnumerable<BoundingBoxModel> boundingBoxes, VideoRedactionConfiguration configuration, bool ignoreWarning = false)
        {
            // Materialized once so the loop is unaffected when configuration.BoundingBoxes is
            // modified.
            var boundingBoxesToList = boundingBoxes.ToList();
            // More than one box gets one combined prompt. A Yes sets ignoreWarning, so the per-box
            // prompts below are skipped.
            if (boundingBoxesToList.Count > 1 && !ignoreWarning)
            {
                var messageBoxResult = this.viewService.ShowMessageBoxWithTelemetry(owner, Resources.RemoveBoundingBoxesWarning, Resources.RemoveBoundingBox, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.RemoveBoundingBox);
                if (messageBoxResult != MessageBoxResult.Yes)
                {
                    return;
                }

                ignoreWarning = true;
            }

            foreach (var boundingBox in boundingBoxesToList)
            {
                // Boxes not in the configuration are skipped silently. A single box gets its own
                // prompt unless ignoreWarning was passed.
                if (configuration.BoundingBoxes.Contains(boundingBox))
                {
                    if (ignoreWarning || this.viewService.ShowMessageBoxWithTelemetry(owner, Resources.RemoveBoundingBoxWarning, Resources.RemoveBoundingBox, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.RemoveBoundingBox) == MessageBoxResult.Yes)
                    {
                        configuration.BoundingBoxes.Remove(boundingBox);

                        // Finds the metadata entry that maps to this box and removes it by its
                        // key.
                        var metadataBoundingBox = configuration.MetadataBoundingBoxDictionary.FirstOrDefault(kvp => kvp.Value == boundingBox);
                        configuration.MetadataBoundingBoxDictionary.Remove(metadataBoundingBox.Key);

                        redactionController?.DeleteBoundingBox(boundingBox.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the controller's whole redaction state with the configuration's, or with an
        /// empty state when the configuration yields none.
        /// </summary>
        public void ApplyAllBoundingBoxes(IRedactionController redactionController, VideoRedactionConfiguration configuration)
        {
            if (redactionController is null)
            {
                return;
            }

            var state = configuration.ToRedactionState() ?? new RedactionState();
            redactionController.SetRedactionState(state);
        }

        public void UpdateBoundingBoxesMaskingEffects(IRedactionController redactionController, IEnumerable<BoundingBoxModel> boundingBoxes, MaskingEffect maskingEffect)
        {
            foreach (var boundingBoxModel in boundingBoxes)
            {
                boundingBoxModel.MaskingEffect = maskingEffect;
                redactionController?.SetMaskingEffect(boundingBoxModel.Id, maskingEffect.ToMaskingEffect());
            }
        }

        public void UpdateBoundingBoxInterpolation(IRedactionController redactionController, BoundingBoxModel boundingBox, bool shouldInterpolate)
        {
            redactionController?.SetBoundingBoxInterpolation(boundingBox.Id, shouldInterpolate);
        }

        public void SetBackgroundMaskingEffect(IRedactionController redactionController, MaskingEffect maskingEffect, VideoRedactionConfiguration configuration)
        {
            redactionController?.SetBackgroundMaskingEffect(maskingEffect.ToMaskingEffect());
            configuration.BackgroundMaskingEffect = maskingEffect;
        }

        /// <summary>
        /// Sets each box's visibility and interpolated geometry for the playback time pos. Ids in
        /// boxesToIgnore are skipped, and a null list skips none.
        /// </summary>
        public void UpdateBoundingBoxPositions(VideoRedactionConfiguration configuration, DateTime pos, IEnumerable<int?> boundingBoxesToIgnore)
        {
            var boundingBoxesToUpdate = configuration.BoundingBoxes.Where(m => boundingBoxesToIgnore?.Contains(m.Id) != true);

            foreach (var boundingBox in boundingBoxesToUpdate)
            {
                var firstKeyFrame = boundingBox.KeyFrames.FirstOrDefault(k => k.IsStartPoint);
                // A missing start or end point defaults to pos, so a box with neither marker is
                // always visible.
                var start = firstKeyFrame == null ? pos : firstKeyFrame.Position;

                var lastKeyFrame = boundingBox.KeyFrames.FirstOrDefault(k => k.IsEndPoint);
                var end = lastKeyFrame?.Position ?? pos;

                if (start <= pos && end >= pos)
                {
                    boundingBox.IsVisible = true;
                    this.RefreshBoundingBoxPosition(boundingBox, pos);
                }
                else
                {
                    boundingBox.IsVisible = false;

                    // A hidden box that is selected is still moved so its geometry follows the
                    // playhead.
                    if (boundingBox == configuration.SelectedBoundingBox)
                    {
                        this.RefreshBoundingBoxPosition(boundingBox, pos);
                    }
                }
            }
        }

        /// <summary>
        /// The given position is a center. It is clamped so the box stays inside 0..1 and is then
        /// stored as the top-left corner.
        /// </summary>
        private void SetSizeAndPosition(KeyFrame keyFrame, Size? size, Point? position)
        {
            if (size.HasValue)
            {
                keyFrame.Size = size.Value;
            }

            if (!position.HasValue)
            {
                return;
            }

            // For example, width 0.1 and center x 0.02 give half 0.05, which clamps to 0.05 and
            // stores left 0.
            var bbSize = new Size(keyFrame.Size.Width / 2, keyFrame.Size.Height / 2);
            keyFrame.BoundingBoxPosition = new Point(Math.Min(Math.Max(position.Value.X, bbSize.Width), 1d - bbSize.Width) - bbSize.Width, Math.Min(Math.Max(position.Value.Y, bbSize.Height), 1d - bbSize.Height) - bbSize.Height);
        }

        /// <summary>
        /// Sets the box geometry by linear interpolation between the nearest key frames at or
        /// around position.
        /// </summary>
        private void RefreshBoundingBoxPosition(BoundingBoxModel boundingBox, DateTime position)
        {
            var keyFrames = boundingBox.KeyFrames.OrderBy(k => k.Position).ToList();
            var k0 = keyFrames.LastOrDefault(k => k.Position <= position);
            var k1 = keyFrames.FirstOrDefault(k => k.Position >= position);

            if (k0 == null && k1 == null)
            {
                return;
            }

            // Before the first key frame, or after the last, the box holds that end key frame's
            // geometry.
            if (k0 == null)
            {
                k0 = k1;
            }

            if (k1 == null)
            {
                k1 = k0;
            }

            // On an exact hit, or with a single bracketing key frame, the geometry is copied,
            // which also avoids dividing by zero below.
            if (k0.Position == position || k0.Position == k1.Position)
            {
                boundingBox.Size.Width = k0.Size.Width;
                boundingBox.Size.Height = k0.Size.Height;
                boundingBox.BoundingBoxPosition = new Point(k0.BoundingBoxPosition.X, k0.BoundingBoxPosition.Y);
                return;
            }

            // Fraction of the way from k0 to k1. For example, k0 at 10 s, k1 at 14 s and position
            // 11 s give t 0.25, so x moves from 0.2 toward 0.6 and lands at 0.3.
            var t = (double)(k0.Position.Ticks - position.Ticks) / (k0.Position.Ticks - k1.Position.Ticks);

            var x0 = k0.BoundingBoxPosition.X;
            var x1 = k1.BoundingBoxPosition.X;
            var y0 = k0.BoundingBoxPosition.Y;
            var y1 = k1.BoundingBoxPosition.Y;

            var w0 = k0.Size.Width;
            var w1 = k1.Size.Width;
            var h0 = k0.Size.Height;
            var h1 = k1.Size.Height;

            // Size is mutated in place, while the position is replaced with a new Point.
            boundingBox.Size.Width = (w0 + (w1 - w0) * t);
            boundingBox.Size.Height = (h0 + (h1 - h0) * t);

            boundingBox.BoundingBoxPosition = new Point(x0 + (x1 - x0) * t, y0 + (y1 - y0) * t);
        }

        /// <summary>
        /// Every key frame is resized relative to its own size and sent to the controller, and then
        /// the box's displayed geometry is resized by the same delta.
        /// </summary>
        private void ChangeBoundingBoxesSizes(IRedactionController redactionController, IEnumerable<BoundingBoxModel> boundingBoxes, double delta)
        {
            foreach (var boundingBoxModel in boundingBoxes)
            {
                foreach (var keyFrame in boundingBoxModel.KeyFrames.ToList())
                {
                    var width = RedactionControllerHelper.GetNewLength(keyFrame.Size.Width, keyFrame.BoundingBoxPosition.X, keyFrame.Size.Width * delta, out var left);
                    var height = RedactionControllerHelper.GetNewLength(keyFrame.Size.Height, keyFrame.BoundingBoxPosition.Y, keyFrame.Size.Height * delta, out var top);
                    keyFrame.Size = new Size(width, height);
                    keyFrame.BoundingBoxPosition = new Point(left, top);
                    redactionController?.AddOrReplaceKeyFrame(boundingBoxModel.Id, keyFrame.Position, keyFrame.BoundingBoxPosition.X, keyFrame.BoundingBoxPosition.Y, keyFrame.Size.Width, keyFrame.Size.Height);
                }

                RedactionControllerHelper.ChangeBoundingBoxSize(boundingBoxModel, delta);
            }
        }
    }
}
