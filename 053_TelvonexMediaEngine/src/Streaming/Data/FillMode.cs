namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// How the video is fitted into the render area.
    /// </summary>
    public enum FillMode
    {
        None,
        Uniform,
        UniformToFill,

        // The on-screen control overlay's names: the video filling the display (cropped) and the
        // whole video with its aspect ratio kept.
        TrueFill = UniformToFill,
        KeepAspectRatio = Uniform
    }
}
