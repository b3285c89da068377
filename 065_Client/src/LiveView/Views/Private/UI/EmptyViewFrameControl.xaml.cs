/*
 * A placeholder frame control with nothing to stream: it is never paused, it ignores pause
 * requests, and it has no child control.
 */
namespace Client.LiveView.Views.Private.UI
{
    using Client.LiveView.Views.UI;

    public partial class EmptyViewFrameControl : IViewFrameControl
    {
        public EmptyViewFrameControl()
        {
            this.InitializeComponent();
        }

        public bool IsStreamingPaused
        {
            get
            {
                return false;
            }

            set
            {
            }
        }

        public IViewFrameControl ChildViewFrameControl => null;

        public void InitViewFrame()
        {
            // not needed
        }
    }
}
