/*
 * Holds one message and whether it is visible. A message shown with alwaysShowMessage set stays on
 * screen until another pinned message replaces it or HideMessage is called with
 * overrideAlwaysShow.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd2
{
    using Telvonex.UI.Mvvm;

    public class MessageTextControlViewModel : ViewModelBase, IMessageTextControlViewModel, AcapVmd.IMessageTextControlViewModel
    {
        private bool alwaysShow = false;

        public string Message
        {
            get { return Property(() => Message); }
            private set { Property(() => Message, value); }
        }

        public bool Show
        {
            get { return Property(() => Show); }
            private set { Property(() => Show, value); }
        }

        public void HideMessage(bool overrideAlwaysShow = false)
        {
            if (alwaysShow == false)
            {
                Show = false;
            }
            else if (overrideAlwaysShow)
            {
                alwaysShow = false;
                Show = false;
            }
        }

        public void ShowMessage(string text, bool alwaysShowMessage = false)
        {
            // While a pinned message is showing, an ordinary call is ignored. For example,
            // ShowMessage("a", true) followed by ShowMessage("b") still shows "a".
            if(alwaysShow == false || alwaysShowMessage)
            {
                Message = text;
                Show = true;
                alwaysShow = alwaysShowMessage;
            }
        }
    }
}
