/*
 * Implements IViewPageViewModel with no page behind it. Every getter returns null, false or
 * Stopped. Setters discard what they are given, the void methods do nothing and every bool method
 * returns false. Callers can therefore hold it in place of null and see each request refused.
 */
using System;
using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.UI
{
    public class NullViewPageViewModel : IViewPageViewModel
    {
        #region Events

        /// <summary>
        /// Declared only to satisfy the interface; nothing here raises it, so added handlers never
        /// run.
        /// </summary>
        public event EventHandler<SelectedViewFrameChangedEventArgs> SelectedViewFrameChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Assignments are discarded, so reading the property back after a set still gives null.
        /// </summary>
        public IViewFrameViewModel SelectedViewFrameViewModel
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public IViewFrameViewModel ViewFrameViewModel
        {
            get { return null; }
        }

        public IViewPageContainer ViewPageContainer
        {
            get { return null; }
        }

        /// <summary>
        /// Always reports Stopped, whatever value was assigned.
        /// </summary>
        public ViewFramePlayState PlayState
        {
            get
            {
                return ViewFramePlayState.Stopped;
            }
            set
            {
            }
        }

        public bool HasModel { get { return false; } }

        public bool CanShowPlayback { get { return false; } }

        /// <summary>
        /// Returns null even after a value is assigned, so invoking the result directly throws
        /// NullReferenceException.
        /// </summary>
        public Action ToggleSplitViewSingleView
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public Func<bool> CanNavigateFunc
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public Func<bool> IsInSingleViewFunc
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        #endregion

        public void Navigate(IViewFrameViewModel viewFrame)
        {
        }

        public void Refresh()
        {
        }
        
        /// <summary>
        /// Returns false for any argument, including null, so no layout item ever matches.
        /// </summary>
        public bool HasSameLayoutItem(LayoutItem layoutItem)
        {
            return false;
        }

        public bool HasSameViewFrame(ViewFrame viewFrame)
        {
            return false;
        }

        /// <summary>
        /// The false result tells the caller that no hotspot was set.
        /// </summary>
        public bool SetToHotspot(LayoutItem layoutItem)
        {
            return false;
        }

        public bool CanTakeSnapshot()
        {
            return false;
        }

        public bool TakeSnapshot(bool openFolder)
        {
            return false;
        }

        public void StopPtzMovement(IViewPageViewModel viewPageViewModel)
        {
        }

        /// <summary>
        /// Any preset index, including a negative one, is refused with false.
        /// </summary>
        public bool GotoPreset(int presetIndex)
        {
            return false;
        }

        public bool GotoNextPreset()
        {
            return false;
        }

        public bool GotoPreviousPreset()
        {
            return false;
        }

        public bool SplitViewNextView()
        {
            return false;
        }

        public bool SplitViewPreviousView()
        {
            return false;
        }
    }
}
