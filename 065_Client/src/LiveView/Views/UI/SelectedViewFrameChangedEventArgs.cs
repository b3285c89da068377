/*
 * Carries the previously and newly selected view frame models, which the constructor accepts
 * without null checks. IsDifferentCamera is true exactly when IsSameCameraInViewFrame.Equals
 * judges the two frames not to show the same camera.
 */
using System;
using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.UI
{
    public class SelectedViewFrameChangedEventArgs : EventArgs
    {
        public SelectedViewFrameChangedEventArgs(IViewFrameViewModel oldViewFrame, IViewFrameViewModel newViewFrame)
        {
            this.OldViewFrame = oldViewFrame;
            this.NewViewFrame = newViewFrame;
        }

        public IViewFrameViewModel OldViewFrame { get; private set; }

        public IViewFrameViewModel NewViewFrame { get; private set; }

        public bool IsDifferentCamera
        {
            get
            {
                return !IsSameCameraInViewFrame.Equals(this.OldViewFrame, this.NewViewFrame);
            }
        }
    }

}
