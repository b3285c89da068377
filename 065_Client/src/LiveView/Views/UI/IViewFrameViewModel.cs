using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.Flyout;
using Client.Configuration;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using Client.LiveView.WorkspaceLiveView.Private;
using Client.LiveView.WorkspaceLiveView.ViewRoot;
using Client.Logs.WorkspaceLog;
using WindowsClientApi;
using WindowsClientApi.Common;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.LiveViewLayout;
using ViewFrame = Client.LiveView.Views.Data.ViewFrame;

namespace Client.LiveView.Views.UI
{
    /// <summary>
    /// View model for one node in the view frame tree. Containers such as grids, salvos and
    /// hotspots hold children; plain frames have none.
    /// </summary>
    public interface IViewFrameViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IViewPageViewModel ViewPageViewModel { get; set; }

        /// <summary>
        /// Child view models of a container; this is empty for plain frames.
        /// </summary>
        ObservableCollection<IViewFrameViewModel> Children { get; }

        bool IsSelected { get; set; }

        /// <summary>
        /// This show used to box around the current selected viewframe
        /// </summary>
        Visibility Visibility { get; set; }

        bool HasChildren { get; }

        /// <summary>
        /// The viewframeviewmodel in a container that currently is selected
        /// If the viewframeviewmodel is not a container it is always selected
        /// </summary>
        IViewFrameViewModel SelectedViewFrameViewModel { get; }

        /// <summary>
        /// Index into Children of the selected child.
        /// </summary>
        int SelectedViewFrameIndex { get; set; }

        bool HasSelection { get; }

        /// <summary>
        /// Setting the play state is expected to start, pause or stop streaming for the frame.
        /// </summary>
        ViewFramePlayState PlayState { get; set; }

        /// <summary>
        /// If the viewframeviewmodel is logging the server when opening and closing the viewframe
        /// </summary>
        bool DoAuditLog { get; set; }

        LayoutItem LayoutItem { get; }

        ViewFrame ViewFrame { get; }

        /// <summary>
        /// False when the view model has no backing view frame.
        /// </summary>
        bool HasModel { get; }

        /// <summary>
        /// If the viewmodel has a model that is not identical with the viewmodels model
        /// </summary>
        bool HasModelChanged { get; }

        /// <summary>
        /// Settable flag, unlike HasModelChanged, which is derived by comparing models.
        /// </summary>
        bool HasViewModelChanged { get; set; }

        bool HasParentViewModel { get; }

        IViewFrameViewModel ParentViewModel { get; }

        /// <summary>
        /// Tells whether this frame is a child of a salvo container.
        /// </summary>
        bool IsInSalvo { get; }

        /// <summary>
        /// Tells whether this frame is a child of a grid container.
        /// </summary>
        bool IsInGrid { get; }

        /// <summary>
        /// Tells whether this frame is a child of a hotspot container.
        /// </summary>
        bool IsInHotspot { get; }

        Visibility SalvoBarVisibility { get; set; }
        ICommand DropViewCommand { get; }
        bool IsDewarpSupported { get; }
        /// <summary>
        /// Must be checked before SetToHotspot or SetHotspot is called.
        /// </summary>
        bool CanBeSetToHotspot { get; }

        /// <summary>
        /// When this ViewFrame is presented in a ViewPage, the MonitorSplitViewFrame
        /// sets the video quality to low.
        /// </summary>
        QualityLevel ForcedQualityLevel { get; set; }

        /// <summary>
        /// Returns whether the given frame was placed into this hotspot.
        /// </summary>
        bool SetHotspot(IViewFrameViewModel viewFrameViewModel);
        void SetToHotspot();
        void Navigate();
        /// <summary>
        /// A copy action keeps the drag source in place; otherwise the source is moved.
        /// </summary>
        void ViewDropped(IViewFrameViewModel dragSource, IViewFrameViewModel dropTarget, bool isCopyAction);
        void ViewDropped(LayoutItem dragSource, IViewFrameViewModel dropTarget, bool isCopyAction);
        /// <summary>
        /// Walks through Children in order; the child passed in must belong to this container.
        /// </summary>
        IViewFrameViewModel NextChild(IViewFrameViewModel child);
        IViewFrameViewModel PreviousChild(IViewFrameViewModel child);
        void AddChild(LayoutItem child);
        bool CanTakeSnapshot();
        /// <summary>
        /// Returns whether a snapshot was taken; openFolder asks to show the folder it was saved
        /// to.
        /// </summary>
        bool TakeSnapshot(bool openFolder);
        /// <summary>
        /// A null argument stops PTZ movement for this frame itself.
        /// </summary>
        void StopPtzMovement(IViewFrameViewModel viewFrameViewModel = null);
        /// <summary>
        /// Returns the first view model of this type in the tree, or null if there is none.
        /// </summary>
        TViewFrameViewModel FirstOrDefaultType<TViewFrameViewModel>()
            where TViewFrameViewModel : ViewFrameViewModel;
        void SelectNextChild();
        void SelectPreviousChild();
        /// <summary>
        /// Sets which child is selected when the container is first shown.
        /// </summary>
        void SetInitialSelection();
        /// <summary>
        /// Each PTZ and zoom call returns false when the frame cannot carry it out.
        /// </summary>
        bool ZoomIn();
        bool ZoomOut();
        bool RestoreZoom();
        bool PanLeft();
        bool PanRight();
        bool TiltUp();
        bool TiltDown();

        /// <summary>
        /// Compares a LayoutItem to the ModelViewFrameViewModel and return true if its equal
        /// </summary>
        bool HasSameViewFrame(ViewFrame viewFrame);

        void AuditLogStart();
        void AuditLogStop();
        /// <summary>
        /// Compares identity, not just the backing view frame; for that, use HasSameViewFrame.
        /// </summary>
        bool IsSameAs(IViewFrameViewModel other);

        /// <summary>
        /// This function replace a particular LayoutItem with a newLayoutItem. It will then 
        /// assume there is one invocation to ViewPageModel.SetToHotspot(layoutItem)
        /// and one invocation to ViewPageModel.Navigate(LayoutItem)
        /// You should use this anytime in this workspace you want to replace layoutitems
        /// </summary>
        void ReplaceWith(LayoutItem newLayoutItem);

        void ReplaceWith(IViewFrameViewModel viewFrameViewModel);

        /// <summary>
        /// This function replaces a childWiewFrame in the current viewFrameViewModel with the newLayoutItem.
        /// It will then assume there is one invocation to ViewPageModel.SetToHotspot(layoutItem)
        /// and one invocation to ViewPageModel.Navigate(LayoutItem)
        /// You should use this anytime in this workspace you want to replace layoutitems
        /// </summary>
        void ReplaceChildWith(IViewFrameViewModel child, LayoutItem newLayoutItem);

        /// <summary>
        /// A null id is allowed.
        /// </summary>
        bool HasCamera(int? id);
    }
}
