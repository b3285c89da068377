namespace Client.Common.RenderWindow
{
    /// <summary>
    /// Chrome window that shows video: render windows are attached behind it (see
    /// <see cref="IRenderWindowGeometryService"/>).
    /// </summary>
    public class MediaChromeWindow : ChromeWindow
    {
    }
}
