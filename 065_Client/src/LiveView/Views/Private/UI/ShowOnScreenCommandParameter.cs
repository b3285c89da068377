using Client.Common.UI;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.LiveView.Views.Private.UI
{
    /// <summary>
    /// Helper class for binding all required information to the view frame (view/map item).
    /// </summary>
    internal class ShowOnScreenCommandParameter
    {
        private readonly IViewFrameViewModel viewFrameViewModel;
        private readonly Screen screen;

        public ShowOnScreenCommandParameter(IViewFrameViewModel viewFrameViewModel, Screen screen)
        {
            this.viewFrameViewModel = viewFrameViewModel;
            this.screen = screen;
        }

        public IViewFrameViewModel ViewFrameViewModel => this.viewFrameViewModel;

        public Screen Screen => this.screen;
    }
}
