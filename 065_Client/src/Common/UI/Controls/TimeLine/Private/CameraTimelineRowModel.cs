/*
 * A bindable row item that pairs one camera with a selection flag for the timeline.
 * TimeLineEventBehavior listens for IsSelected changes on these rows and redraws the pages.
 */
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;

namespace Client.Common.UI.Controls.TimeLine.Private
{
    public class CameraTimelineRowModel : Notifier
    {
        public CameraTimelineRowModel(CameraModel camera)
        {
            Camera = camera;
        }

        public CameraModel Camera
        {
            get { return this.Get<CameraModel>(); }
            private set { this.Set(value); }
        }

        public bool IsSelected
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }
    }
}
