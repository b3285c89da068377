/*
 * Keeps a native redaction control bridge and a managed RedactionState mirror in step: each public
 * mutator takes one lock, forwards the change to the bridge, records it in RedactionState, sets
 * IsUpdatedSinceLastRead and usually asks the bridge to redraw. Callers address bounding boxes by
 * the integer id that the bridge hands back from CreateBoundingBox. SetRedactionState works the
 * other way, resetting the bridge and replaying a whole saved state into it. Once Dispose has run,
 * every call that goes through Synchronized becomes a no-op.
 */
using MediaEngine_Intermediate_DirectShow;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Parameter = Telvonex.Core.Contracts.Parameter;
using Telvonex.MediaEngine.Redaction.Data;
using System;
using System.Linq;

namespace Telvonex.MediaEngine.Redaction
{
    internal class RedactionController : IRedactionController
    {
        private readonly RedactionControlProxyBridge redactionControl;
        /// <summary>
        /// Mirror of what has been sent to the bridge; SetRedactionState replaces it with the
        /// caller's object rather than a copy, so later edits by that caller show through the
        /// RedactionState property.
        /// </summary>
        private RedactionState redactionState;
        /// <summary>
        /// Written and read only while redactionLock is held, so a call that already holds the lock
        /// finishes before Dispose takes effect.
        /// </summary>
        private bool isDisposed;
        private readonly object redactionLock = new object();

        public RedactionController(RedactionControlProxyBridge redactionControlProxyBridge)
        {
            Parameter.RequiresNotNull(redactionControlProxyBridge);
            redactionState = new RedactionState();
            redactionControl = redactionControlProxyBridge;
        }

        public RedactionState RedactionState
        {
            get { return redactionState; }
        }

        /// <summary>
        /// Makes the RedactionController unusable. Any calls on the interface will be silently ignored after this.
        /// </summary>
        public void Dispose()
        {
            Log.Debug("Disposing");
            Synchronized(() =>
            {
                // Nothing is released here; the flag alone makes later Synchronized calls return
                // early.
                isDisposed = true;
            });
        }

        public void RedrawFrame()
        {
            // We don't do synchronized here because we only call one method on an already thread safe class
            redactionControl.RedrawFrame();
        }

        public void SetBackgroundMaskingEffect(MaskingEffect maskingEffect)
        {
            Synchronized(() =>
            {
                // The bridge is updated before the mirror, so the native side holds the new effect
                // even if a later step throws.
                this.redactionControl.BackgroundMaskingEffect = (int)maskingEffect;

                this.redactionState.BackgroundMaskingEffect = maskingEffect;
                this.redactionState.IsUpdatedSinceLastRead = true;

                this.redactionControl.RedrawFrame();
            });
        }

        public void SetMaskingEffectOpacity(float opacity)
        {
            // Only forwarded to the bridge; opacity has no field in RedactionState and does not
            // set IsUpdatedSinceLastRead.
            Synchronized(() =>
            {
                redactionControl.SetMaskingEffectOpacity(opacity);
            });
        }

        public int CreateBoundingBox(MaskingEffect maskingEffect, bool hasEndPoint = false)
        {
            // After Dispose the generic Synchronized returns default(int), so callers receive 0
            // instead of a bridge-issued id.
            return Synchronized(() =>
            {
                var boundingBoxId = redactionControl.CreateBoundingBox((int) maskingEffect);
                redactionControl.SetBoundingBoxHasEndPoint(boundingBoxId, hasEndPoint);

                redactionState.BoundingBoxStates.Add(new BoundingBoxState
                {
                    Id = boundingBoxId,
                    MaskingEffect = maskingEffect,
                    HasEndPoint = hasEndPoint
                });

                redactionState.IsUpdatedSinceLastRead = true;

                redactionControl.RedrawFrame();

                return boundingBoxId;
            });
        }

        public void SetMaskingEffect(int boundingBoxId, MaskingEffect maskingEffect)
        {
            Synchronized(() =>
            {
                redactionControl.SetMaskingEffect(boundingBoxId, (int)maskingEffect);

                // The bridge has already been changed at this point; if the id is unknown to the
                // mirror, the method leaves without redrawing and without setting
                // IsUpdatedSinceLastRead.
                var boundingBoxState = redactionState.BoundingBoxStates.FirstOrDefault(x => x.Id == boundingBoxId);
                if (boundingBoxState == null)
                {
                    Log.Warn("Bounding box could not be found");
                    return;
                }
                boundingBoxState.MaskingEffect = maskingEffect;

                redactionState.IsUpdatedSinceLastRead = true;

                redactionControl.RedrawFrame();
            });
        }

        public void SetBoundingBoxHasEndPoint(int boundingBoxId, bool hasEndPoint)
        {
            Synchronized(() =>
            {
                redactionControl.SetBoundingBoxHasEndPoint(boundingBoxId, hasEndPoint);

                var boundingBoxState = redactionState.BoundingBoxStates.FirstOrDefault(x => x.Id == boundingBoxId);
                if (boundingBoxState == null)
                {
                    Log.Warn("Bounding box could not be found");
                    return;
                }
                boundingBoxState.HasEndPoint = hasEndPoint;

                redactionState.IsUpdatedSinceLastRead = true;

                redactionControl.RedrawFrame();
            });
        }

        public void SetBoundingBoxInterpolation(int boundingBoxId, bool interpolate)
        {
            Synchronized(() =>
            {
                // Interpolation is kept only in the bridge and is not recorded in RedactionState.
                redactionControl.SetBoundingBoxInterpolation(boundingBoxId, interpolate);

                redactionControl.RedrawFrame();
            });
        }

        public void DeleteBoundingBox(int boundingBoxId)
        {
            Synchronized(() =>
            {
                redactionControl.DeleteBoundingBox(boundingBoxId);

                // RemoveAll drops every mirror entry with this id and logs nothing when there is
                // none; the redraw below still runs.
                redactionState.BoundingBoxStates.RemoveAll(x => x.Id == boundingBoxId);

                redactionState.IsUpdatedSinceLastRead = true;

                redactionControl.RedrawFrame();
            });
        }

        public void AddOrReplaceKeyFrame(int boundingBoxId, DateTime timestamp, double positionX, double positionY,
            double sizeX, double sizeY)
        {
            // This overload always redraws; pass redrawFrame false to the other overload when
            // adding many key frames and redraw once at the end.
            AddOrReplaceKeyFrame(boundingBoxId, timestamp, positionX, positionY, sizeX, sizeY, true);
        }

        public void AddOrReplaceKeyFrame(int boundingBoxId, DateTime timestamp, double positionX, double positionY,
            double sizeX, double sizeY, bool redrawFrame)
        {
            Synchronized(() =>
            {    
                // The bridge is keyed by UTC ticks, so a local time and the same instant in UTC
                // both reach the same native key frame.
                redactionControl.AddOrReplaceKeyFrame(boundingBoxId, timestamp.ToUniversalTime().Ticks, (float)positionX, (float)positionY, (float)sizeX, (float)sizeY);

                // The redraw happens before the mirror lookup, so the native view updates even
                // when the box is missing from RedactionState.
                if (redrawFrame)
                {
                    redactionControl.RedrawFrame();
                }

                var boundingBoxState = redactionState.BoundingBoxStates.FirstOrDefault(x => x.Id == boundingBoxId);
                if (boundingBoxState == null)
                {
                    Log.Warn("Bounding box could not be found");
                    return;
                }

                redactionState.IsUpdatedSinceLastRead = true;
                

                // The mirror matches on DateTime equality of the value as passed, which compares
                // ticks and ignores Kind, so an existing key frame is updated in place rather than
                // duplicated.
                var keyFrameState = boundingBoxState.KeyFrameStates.FirstOrDefault(x => x.TimeStamp == timestamp);
                if (keyFrameState != null)
                {
                    keyFrameState.PositionX = positionX;
                    keyFrameState.PositionY = positionY;
                    keyFrameState.SizeX = sizeX;
                    keyFrameState.SizeY = sizeY;
                }
                else
                {
                    boundingBoxState.KeyFrameStates.Add(new KeyFrameState
                    {
                        TimeStamp = timestamp,
                        PositionX = positionX,
                        PositionY = positionY,
                        SizeX = sizeX,
                        SizeY = sizeY
                    });
                }
            });
        }

        public void DeleteKeyFrame(int boundingBoxId, DateTime timestamp)
        {
            Synchronized(() =>
            {
                // Uses the same UTC tick conversion as AddOrReplaceKeyFrame so that a delete
                // reaches the key frame that call stored.
                redactionControl.DeleteKeyFrame(boundingBoxId, timestamp.ToUniversalTime().Ticks);


                var boundingBoxState = redactionState.BoundingBoxStates.FirstOrDefault(x => x.Id == boundingBoxId);
                if (boundingBoxState == null)
                {
                    Log.Warn("Bounding box could not be found");
                    return;
                }

                // Every mirrored key frame with an equal timestamp is removed; nothing is logged
                // when none match.
                boundingBoxState.KeyFrameStates.RemoveAll(x => x.TimeStamp == timestamp);

                redactionState.IsUpdatedSinceLastRead = true;

                redactionControl.RedrawFrame();
            });
        }

        public void SetRedactionState(RedactionState newRedactionState)
        {
            Synchronized(() =>
            {
                // Clearing the bridge first means boxes and key frames from the previous state do
                // not survive into the replayed one.
                redactionControl.ResetController();
                redactionControl.BackgroundMaskingEffect = (int)newRedactionState.BackgroundMaskingEffect;

                foreach (var boundingBoxState in newRedactionState.BoundingBoxStates)
                {
                    // Boxes are replayed by their stored ids through the setters;
                    // CreateBoundingBox is not called here.
                    redactionControl.SetMaskingEffect(boundingBoxState.Id, (int)boundingBoxState.MaskingEffect);
                    redactionControl.SetBoundingBoxHasEndPoint(boundingBoxState.Id, boundingBoxState.HasEndPoint);

                    foreach (var keyFrameState in boundingBoxState.KeyFrameStates)
                    {
                        // Key frames are replayed without individual redraws; a single RedrawFrame
                        // at the end covers the whole state.
                        redactionControl.AddOrReplaceKeyFrame(boundingBoxState.Id, keyFrameState.TimeStamp.ToUniversalTime().Ticks, (float)keyFrameState.PositionX, (float)keyFrameState.PositionY, (float)keyFrameState.SizeX, (float)keyFrameState.SizeY);
                    }
                }

                redactionState = newRedactionState;
                // Marks the new state as changed so the next reader treats it as fresh.
                redactionState.IsUpdatedSinceLastRead = true;
                redactionControl.RedrawFrame();
            });
        }

        private void Synchronized(Action action)
        {
            lock (redactionLock)
            {
                // Returning inside the lock means a call made after Dispose neither touches the
                // bridge nor the mirror.
                if (isDisposed)
                {
                    return;
                }
                action();
            }
        }

        private T Synchronized<T>(Func<T> work)
        {
            lock (redactionLock)
            {
                // default(T) is what callers get after Dispose, for example 0 for an int id or
                // null for a reference type.
                return isDisposed ? default(T) : work();
            }
        }
    }
}
