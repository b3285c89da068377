namespace Client.Common.UI.Controls.Streaming.CameraStream
{
    using System.Windows.Controls;

    /// <summary>
    /// Shows a camera stream; its data context is the stream's view model, whose view the content template gives.
    /// </summary>
    public class CameraStreamControl : ContentControl
    {
        public CameraStreamControl()
        {
            SetBinding(ContentProperty, new System.Windows.Data.Binding());
        }
    }
}
