/*
 * Maps the editable redaction configuration into three shapes: the media engine's RedactionState,
 * a VideoRedactionConfigurationDto, and, from that DTO, the frame processing configuration. The
 * engine path translates each masking effect through an explicit switch. The
 * DTO-to-frame-processing path instead casts the client enum to int. The end point flag also comes
 * from different places: the engine state copies each box's HasEndPoint, while the DTO derives it
 * from its key frames. Box ids reach the engine state and the DTO but not the frame processing
 * state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using AcsCore.FrameProcessing;
using FrameProcessing = AcsCore.FrameProcessing;
using Telvonex.MediaEngine.Redaction.Data;
using MaskingEffect = WindowsClientApi.Video.Recording.MaskingEffect;

namespace Client.Recordings.VideoRedaction
{
    internal static class VideoRedactionConverter
    {
        /// <summary>
        /// A null configuration gives null. Each box becomes one BoundingBoxState with one
        /// KeyFrameState per key frame, in enumeration order. For example, boxes with three and one
        /// key frames produce two states holding three and one key frame states.
        /// </summary>
        public static Telvonex.MediaEngine.Redaction.Data.RedactionState? ToRedactionState(this VideoRedactionConfiguration? configuration)
        {
            if (configuration == null)
                return null;

            var redactionState = new Telvonex.MediaEngine.Redaction.Data.RedactionState
            {
                BackgroundMaskingEffect = ToMaskingEffect(configuration.BackgroundMaskingEffect)
            };

            foreach (var sourceBoundingBox in configuration.BoundingBoxes)
            {
                var boundingBoxState = new Telvonex.MediaEngine.Redaction.Data.BoundingBoxState
                {
                    MaskingEffect = ToMaskingEffect(sourceBoundingBox.MaskingEffect),
                    HasEndPoint = sourceBoundingBox.HasEndPoint,
                    Id = sourceBoundingBox.Id
                };

                foreach (var keyFrame in sourceBoundingBox.KeyFrames)
                {
                    boundingBoxState.KeyFrameStates.Add(new Telvonex.MediaEngine.Redaction.Data.KeyFrameState
                    {
                        TimeStamp = keyFrame.Position,
                        PositionX = keyFrame.BoundingBoxPosition.X,
                        PositionY = keyFrame.BoundingBoxPosition.Y,
                        SizeX = keyFrame.Size.Width,
                        SizeY = keyFrame.Size.Height
                    });
                }

                redactionState.BoundingBoxStates.Add(boundingBoxState);
            }

            return redactionState;
        }

        /// <summary>
        /// Values outside the four listed throw ArgumentOutOfRangeException, so every client effect
        /// reaching this method must have a case here.
        /// </summary>
        public static Telvonex.MediaEngine.Redaction.Data.MaskingEffect ToMaskingEffect(this MaskingEffect maskingEffect)
        {
            return maskingEffect switch
            {
                MaskingEffect.None => Telvonex.MediaEngine.Redaction.Data.MaskingEffect.None,
                // Blur is the client's see-through effect (the default background, shown as "Clear"): the engine's Clear.
                MaskingEffect.Blur => Telvonex.MediaEngine.Redaction.Data.MaskingEffect.Clear,
                MaskingEffect.Pixelate => Telvonex.MediaEngine.Redaction.Data.MaskingEffect.Pixelated,
                MaskingEffect.Blackout => Telvonex.MediaEngine.Redaction.Data.MaskingEffect.Black,
                _ => throw new System.ArgumentOutOfRangeException(nameof(maskingEffect), maskingEffect, null)
            };
        }

        /// <summary>
        /// A null configuration gives null. IsVideoRedacted is taken as currently stored rather
        /// than recomputed, and the boxes are rebuilt into new DTO collections.
        /// </summary>
        public static VideoRedactionConfigurationDto? ToConfigurationDto(this VideoRedactionConfiguration? configuration)
        {
            if (configuration == null)
                return null;

            return new VideoRedactionConfigurationDto(configuration.IsVideoRedacted)
            {
                BackgroundMaskingEffect = configuration.BackgroundMaskingEffect,
                BoundingBoxes = ToBoundingBoxDtos(configuration.BoundingBoxes)
            };
        }

        /// <summary>
        /// Effects are cast to int, so the frame processing side receives the client enum's numeric
        /// values, not the engine mapping from ToMaskingEffect. Unlike the other public methods
        /// there is no null check, so a null DTO fails on first member access.
        /// </summary>
        public static FrameProcessing.VideoRedactionConfiguration ToVideoRedactionConfiguration(VideoRedactionConfigurationDto configuration)
        {
            var videoRedactionConfiguration = new FrameProcessing.VideoRedactionConfiguration
            {
                BackgroundMaskingEffect = (int)configuration.BackgroundMaskingEffect
            };

            foreach (var boundingBoxDto in configuration.BoundingBoxes)
            {
                var boundingBoxState = new FrameProcessing.BoundingBoxState
                {
                    MaskingEffect = (int)boundingBoxDto.MaskingEffect,
                    HasEndPoint = boundingBoxDto.HasEndPoint
                };

                foreach (var keyFrameDto in boundingBoxDto.KeyFrames)
                {
                    boundingBoxState.KeyFrameStates.Add(new FrameProcessing.KeyFrameState
                    {
                        TimeStamp = keyFrameDto.TimeStamp,
                        PositionX = keyFrameDto.PositionX,
                        PositionY = keyFrameDto.PositionY,
                        SizeX = keyFrameDto.SizeX,
                        SizeY = keyFrameDto.SizeY
                    });
                }

                videoRedactionConfiguration.BoundingBoxStates.Add(boundingBoxState);
            }

            return videoRedactionConfiguration;
        }

        /// <summary>
        /// HasEndPoint is true when any key frame has IsEndPoint. For example, key frames flagged
        /// [false, true, false] give true, and a box with no key frames gives false.
        /// </summary>
        private static Collection<BoundingBoxDto> ToBoundingBoxDtos(IEnumerable<BoundingBoxModel> boundingBoxModels)
        {
            var boundingBoxDtos = new Collection<BoundingBoxDto>();
            foreach (var boundingBoxModel in boundingBoxModels)
            {
                var boundingBoxDto = new BoundingBoxDto(boundingBoxModel.Id, boundingBoxModel.MaskingEffect, boundingBoxModel.KeyFrames.Any(k => k.IsEndPoint))
                {
                    KeyFrames = ToKeyFrameDtos(boundingBoxModel.KeyFrames)
                };

                boundingBoxDtos.Add(boundingBoxDto);
            }

            return boundingBoxDtos;
        }

        /// <summary>
        /// ToList builds the list at call time, so later additions to the model's key frames do not
        /// appear in the DTO.
        /// </summary>
        private static IList<KeyFrameDto> ToKeyFrameDtos(IEnumerable<KeyFrame> keyFrames)
        {
            return keyFrames.Select(ToKeyFrameDto).ToList();
        }

        private static KeyFrameDto ToKeyFrameDto(KeyFrame keyFrame)
        {
            return new KeyFrameDto(keyFrame.Position, keyFrame.BoundingBoxPosition.X, keyFrame.BoundingBoxPosition.Y, keyFrame.Size.Width, keyFrame.Size.Height);
        }
    }
}
