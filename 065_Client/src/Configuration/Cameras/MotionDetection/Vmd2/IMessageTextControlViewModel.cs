/*
 * Shows or hides a message text, with flags to keep it shown and to override that.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd2
{
    public interface IMessageTextControlViewModel
    {
        string Message { get; }
        bool Show { get; }

        void HideMessage(bool overrideAlwaysShow = false);

        void ShowMessage(string text, bool alwaysShowMessage = false);
    }
}
