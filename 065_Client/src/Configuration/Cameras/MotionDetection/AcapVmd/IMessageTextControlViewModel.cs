/*
 * Shows or hides a message text; a message shown with the always-show flag can still be hidden
 * when the override flag is set.
 */
namespace Client.Configuration.Cameras.MotionDetection.AcapVmd
{
    public interface IMessageTextControlViewModel
    {
        string Message { get; }

        bool Show { get; }

        void HideMessage(bool overrideAlwaysShow = false);

        void ShowMessage(string text, bool alwaysShowMessage = false);
    }
}
