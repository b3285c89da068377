/*
 * Combines the view navigation model and the camera navigation model into a tabbed sidebar and
 * forwards their events and settings. The constructor creates one tab per model and selects the
 * view tab. IsShowingCameras, SetViewSelection and SetCameraSelection switch between the tabs,
 * while Filter and FilterOnServerId are pushed down to the child models. Navigation requests from
 * the children are subscribed in OnLoaded and released in OnUnloaded. A request is re-raised only
 * when it comes from the selected tab, after the other tab's selection is cleared.
 */
using System;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.Cameras.Data;
using Client.Common.Extensions;
using Client.Views.Data;
using Client.Views.Navigation.Tree.Cameras;
using Client.Views.Navigation.Tree.Views;

namespace Client.Views.Navigation.Tree
{
    public class SidebarNavigationViewModel : ViewModelBase, ISidebarNavigationViewModel
    {
        private readonly IViewNavigationViewModel viewNavigationViewModel;
        private readonly ICameraNavigationViewModel cameraNavigationViewModel;

        public SidebarNavigationViewModel(
            IViewNavigationViewModel viewNavigationViewModel,
            ICameraNavigationViewModel cameraNavigationViewModel)
        {
            this.viewNavigationViewModel = viewNavigationViewModel;
            this.cameraNavigationViewModel = cameraNavigationViewModel;

            Tabs = new ConcurrentObservableCollection<SidebarNavigationItem>
            {
                new SidebarNavigationItem(viewNavigationViewModel),
                new SidebarNavigationItem(cameraNavigationViewModel)
            };

            SelectedTab = Tabs.FirstOrDefault(t => t.Content is IViewNavigationViewModel);
        }

        public event EventHandler NavigateBackRequested
        {
            add => viewNavigationViewModel.NavigateBackRequested += value;
            remove => viewNavigationViewModel.NavigateBackRequested -= value;
        }

        /// <summary>
        /// The handler is attached to each tab present when it subscribes. Tabs added later through
        /// AddTab do not receive it, and removal detaches only from the current tabs.
        /// </summary>
        public event EventHandler<DoubleClickEventArgs> DoubleClick
        {
            add
            {
                foreach (var item in Tabs)
                {
                    item.Content.DoubleClick += value;
                }
            }

            remove
            {
                foreach (var item in Tabs)
                {
                    item.Content.DoubleClick -= value;
                }
            }
        }

        public event EventHandler<ViewNavigatedEventArgs> ViewNavigationRequested;
        public event EventHandler<CameraNavigatedEventArgs> CameraNavigationRequested;

        public ServerId? FilterOnServerId
        {
            // Reads only the first tab, relying on the setter having given every tab the same
            // value.
            get => Tabs.FirstOrDefault()?.Content?.FilterOnServerId;
            set
            {
                foreach (var item in Tabs)
                {
                    item.Content.FilterOnServerId = value;
                }
            }
        }

        public bool IsShowingCameras
        {
            get => Get<bool>();
            set
            {
                // SelectedTab is switched before the flag is stored, so listeners to
                // IsShowingCameras already see the new tab selected.
                SelectedTab = value ? Tabs.FirstOrDefault(t => t.Content is ICameraNavigationViewModel) : Tabs.FirstOrDefault(t => t.Content is IViewNavigationViewModel);
                Set(value);
            }
        }

        public bool IsCameraTabSelected => Equals(SelectedTab, Tabs.FirstOrDefault(t => t.Content is ICameraNavigationViewModel));

        public bool IsViewTabSelected => Equals(SelectedTab, Tabs.FirstOrDefault(t => t.Content is IViewNavigationViewModel));

        public SidebarNavigationItem SelectedTab
        {
            get => Get<SidebarNavigationItem>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<SidebarNavigationItem> Tabs
        {
            get => Get<IConcurrentObservableCollection<SidebarNavigationItem>>();
            set => Set(value);
        }

        public ViewItemModel RootItem
        {
            get => viewNavigationViewModel.RootItem;
            set => viewNavigationViewModel.RootItem = value;
        }

        public IConcurrentObservableCollection<CameraItemModel> Cameras
        {
            get => cameraNavigationViewModel.Cameras;
            set => cameraNavigationViewModel.Cameras = value;
        }

        public string Filter
        {
            get => Get<string>();
            set
            {
                Set(value);
                cameraNavigationViewModel.Filter = value;
                viewNavigationViewModel.Filter = value;
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            cameraNavigationViewModel.NavigationRequested += OnCameraNavigationRequested;
            viewNavigationViewModel.NavigationRequested += OnViewNavigationRequested;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            cameraNavigationViewModel.NavigationRequested -= OnCameraNavigationRequested;
            viewNavigationViewModel.NavigationRequested -= OnViewNavigationRequested;
        }

        public void AddTab(SidebarNavigationItem item)
        {
            // Duplicates are detected by the content instance, so wrapping the same content twice
            // adds only one tab.
            if (Tabs.All(c => c.Content != item.Content))
            {
                Tabs.Add(item);
            }
        }

        public void SetTabSelection(ISidebarNavigationTab tab)
        {
            // Sets SelectedTab to null when no tab holds this content.
            SelectedTab = Tabs.FirstOrDefault(t => t.Content == tab);
        }

        public IConcurrentObservableCollection<SidebarNavigationItem> GetAllTabs()
        {
            return Tabs;
        }

        public void SetViewSelection(LayoutItem item)
        {
            // The child model's selection is set before the tab switch, so the tab opens with that
            // item already selected.
            viewNavigationViewModel.SetSelection(item);
            IsShowingCameras = false;
        }

        public void SetCameraSelection(CameraModel item)
        {
            cameraNavigationViewModel.SetSelection(item);
            IsShowingCameras = true;
        }

        public void NavigateToNextCamera()
        {
            // Stepping to the next or previous camera works only while the camera tab is shown.
            if (IsCameraTabSelected)
            {
                cameraNavigationViewModel.SelectNext();
            }
        }

        public void NavigateToPreviousCamera()
        {
            if (IsCameraTabSelected)
            {
                cameraNavigationViewModel.SelectPrevious();
            }
        }

        private void OnViewNavigationRequested(object sender, ViewNavigatedEventArgs e)
        {
            // Requests from the tab that is not on screen are dropped. A request that passes
            // clears the camera selection, so only one tree shows a selection at a time.
            if (IsCameraTabSelected)
            {
                return;
            }

            cameraNavigationViewModel.ClearSelection();
            ViewNavigationRequested?.Invoke(sender, e);
        }

        private void OnCameraNavigationRequested(object sender, CameraNavigatedEventArgs e)
        {
            if (IsViewTabSelected)
            {
                return;
            }

            // Passing null clears the view tree's selection before the camera request is raised.
            viewNavigationViewModel.SetSelection(null);
            CameraNavigationRequested?.Invoke(sender, e);
        }
    }
}
