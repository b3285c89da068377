/*
 * View model behind a hotspot page, holding only the child view frame it shows, stored through the
 * base class's Get and Set.
 */
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI
{
    public class HotspotViewPageViewModel : ViewModelBase, IHotspotViewPageViewModel
    {
        public IViewFrameViewModel ChildViewFrameViewModel
        {
            get { return this.Get<IViewFrameViewModel>(); }
            set { this.Set(value); }
        }
    }
}
