namespace Telvonex.MediaEngine.Redaction
{
    using global::System;
    using global::Telvonex.MediaEngine.Redaction.Data;

    /// <summary>
    /// Functionality needed to control the redaction of a given stream.
    /// </summary>
    public interface IRedactionController
    {
        /// <summary>
        /// Gets the serializable state that describes all redacted regions
        /// </summary>
        RedactionState RedactionState { get; }

        /// <summary>
        /// Redraws the current video frame
        /// </summary>
        void RedrawFrame();

        #region General Masks

        /// <summary>
        /// Defines the masking effect that is applied over the entire video
        /// </summary>
        /// <param name="maskingEffect"> The effect to apply </param>
        void SetBackgroundMaskingEffect(MaskingEffect maskingEffect);

        /// <summary>
        /// Defines the opacity of the background masking effect. 1 = Opaque 0 = Transparent
        /// </summary>
        /// <param name="opacity"> The opacity to apply </param>
        void SetMaskingEffectOpacity(float opacity);

        #endregion

        #region Bounding box commands

        /// <summary>
        /// Creates a bounding box on the video of one of the supported shape
        /// </summary>
        /// <param name="maskingEffect">The effect to apply on the defined boundingbox</param>
        /// <param name="hasEndPoint">Defines if the bounding box should have a start and endpoint that can be linked. Default is false, will only have a startpoint and cannot be interpolated</param>
        /// <returns>The ID of the newly created boundingbox</returns>
        int CreateBoundingBox(MaskingEffect maskingEffect, bool hasEndPoint = false);

        /// <summary>
        /// Defines a new Masking Effect for a specific Bounding Box
        /// </summary>
        /// <param name="boundingBoxId"> The ID of the Bounding Box </param>
        /// <param name="maskingEffect"> The effect to apply </param>
        void SetMaskingEffect(int boundingBoxId, MaskingEffect maskingEffect);

        /// <summary>
        /// Alters the availability of the end point of the bounding box, meaning that interpolation between two bounding boxes will be disbled on the defined bounding box.
        /// </summary>
        /// <param name="boundingBoxId">The ID of the Bounding Box to be altered</param>
        /// <param name="hasEndPoint">True if end point should be available, false if end point should be deactivated, deactivation will delete all frames but its start frame</param>
        void SetBoundingBoxHasEndPoint(int boundingBoxId, bool hasEndPoint);

        /// <summary>
        /// Alters the interpolation between two bounding boxes meaning that the propagation can be disbled on the defined bounding box.
        /// </summary>
        /// <param name="boundingBoxId">The ID of the Bounding Box to be altered</param>
        /// <param name="interpolate">Enable or disable interpolation between end points</param>
        void SetBoundingBoxInterpolation(int boundingBoxId, bool interpolate);

        /// <summary>
        /// Deletes a bounding box with a specific ID
        /// </summary>
        /// <param name="boundingBoxId">The ID of the Bounding Box to remove</param>
        void DeleteBoundingBox(int boundingBoxId);

        /// <summary>
        /// Define position, size and time of a bounding box.
        /// Can be used to set, replace or add a keyframe.
        /// </summary>
        /// <param name="boundingBoxId">The ID of the Bounding Box</param>
        /// <param name="timestamp">Timestamp for bounding box</param>
        /// <param name="positionX">Relative X coordinate for top left corner of bounding box 0-1</param>
        /// <param name="positionY">Relative Y coordinate for top left corner of bounding box 0-1</param>
        /// <param name="sizeX">Relative X coordinate for dimension of bounding box 0-1</param>
        /// <param name="sizeY">Relative Y coordinate for dimension of bounding box 0-1</param>
        /// <param name="redrawFrame">Redraw current video frame</param>
        void AddOrReplaceKeyFrame(int boundingBoxId, DateTime timestamp, double positionX, double positionY, double sizeX, double sizeY, bool redrawFrame);

        /// <summary>
        /// Define position, size and time of a bounding box.
        /// Can be used to set, replace or add a keyframe.
        /// Will not redraw current video frame.
        /// </summary>
        /// <param name="boundingBoxId">The ID of the Bounding Box</param>
        /// <param name="timestamp">Timestamp for bounding box</param>
        /// <param name="positionX">Relative X coordinate for top left corner of bounding box 0-1</param>
        /// <param name="positionY">Relative Y coordinate for top left corner of bounding box 0-1</param>
        /// <param name="sizeX">Relative X coordinate for dimension of bounding box 0-1</param>
        /// <param name="sizeY">Relative Y coordinate for dimension of bounding box 0-1</param>
        void AddOrReplaceKeyFrame(int boundingBoxId, DateTime timestamp, double positionX, double positionY, double sizeX, double sizeY);

        /// <summary>
        /// Deletes the clicked bounding boxs, if can be deleted, with a specific ID at certain time
        /// </summary>
        /// <param name="boundingBoxId">The ID of the Bounding Box to remove</param>
        /// <param name="timestamp">Timestamp for the key frame to remove</param>
        void DeleteKeyFrame(int boundingBoxId, DateTime timestamp);

        /// <summary>
        /// Sets the redaction state applying any changes
        /// </summary>
        /// <param name="redactionState">the state for the media stream to use</param>
        void SetRedactionState(RedactionState redactionState);

        #endregion

    }
}
