namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// How the video is fitted into the render area.
    /// </summary>
    public enum FillMode
    {
        None,
        Uniform,
        UniformToFill
    }
}
