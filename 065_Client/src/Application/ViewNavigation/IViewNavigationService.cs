/*
 * Central view navigation contract. It holds the views, cameras, tree root item and root view
 * frame, along with the selected layout item and group layout item. Navigation targets a layout
 * item, a view frame or a camera, or steps to first, last, next, previous, root, group or parent.
 * ViewNavigated, SelectedLayoutItemChanged and RootItemUpdated report changes, and two async calls
 * reorder or move views for a given owner view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView.ViewRoot;

namespace Client.Application.ViewNavigation
{
    public interface IViewNavigationService
    {
        event EventHandler<ViewNavigatedEventArgs> ViewNavigated;

        event EventHandler<LayoutItemUpdatedEventArgs> SelectedLayoutItemChanged;

        event EventHandler RootItemUpdated;

        ObservableCollection<IViewFrameIconViewModel> Views { get; }

        ObservableCollection<ICameraIconViewModel> Cameras { get; }

        TreeViewItemViewModel RootItem { get; }

        RootViewFrame RootViewFrame { get; }

        LayoutItem SelectedLayoutItem { get; }

        LayoutItem SelectedGroupLayoutItem { get; }

        /// <summary>
        /// originalSource defaults to null when callers omit it.
        /// </summary>
        void Navigate(LayoutItem layoutItem, object originalSource = null);

        void Navigate(ViewFrame viewFrame);

        void Navigate(CameraModel camera);

        /// <summary>
        /// allowCircularList defaults to true when omitted; NavigateToPreviousView takes the same
        /// flag with the same default.
        /// </summary>
        void NavigateToNextView(bool allowCircularList = true);

        void NavigateToPreviousView(bool allowCircularList = true);

        void NavigateToFirst();

        void NavigateToLast();

        void ShowRoot();

        void ShowGroup();

        bool CanShowParent();

        void ShowParent();

        Task ReorderViewsAsync(
            IViewModelBase owner,
            IViewFrameIconViewModel viewFrameViewModel,
            bool itemMovedToRight);

        void NavigateAfterFlush(int viewFrameId);

        void UpdateSelectedLayoutItem(LayoutItem layoutItem);

        /// <summary>
        /// Moves the given children under a folder view frame at layoutIndex; it completes
        /// asynchronously.
        /// </summary>
        Task MoveViewAsync(
            IViewModelBase owner,
            IList<LayoutItem> children,
            FolderViewFrame parent,
            int layoutIndex);
    }
}
