namespace Client.LiveView.WorkspaceLiveView.Private.ImageEnhancement
{
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.UI;
    using System.Windows.Input;

    /// <summary>
    /// What callers use of <see cref="ImageEnhancementToolViewModel"/>.
    /// </summary>
    public interface IImageEnhancementToolViewModel
    {
        ICommand MouseLeftButtonUpCommand { get; set; }

        CameraViewFrameViewModel CameraViewFrameViewModel { get; set; }

        CameraViewFrameDO CameraViewFrame { get; }

        bool IsImageEnhancementEnabled { get; set; }

        double ImageEnhancementLevel { get; set; }
    }
}
