/*
 * Handles grid hotkeys for the bound view: toggling between split and single view, and moving the
 * selection to the next or previous split. Hotkey events are moved onto the UI thread. They are
 * ignored unless the bound view is a top-level grid in the active window, and only the three
 * handled names are marked handled. Next and previous walk the grid's children in row-major order
 * and wrap around at either end.
 */
using System;
using System.Linq;
using System.Windows;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI.UIHelpers;
using Client.Views.Add.Grid.Private;
using Client.Views.Data;
using Client.Views.Grid;

namespace Client.Views.Navigation.Private.Behaviors
{
    internal class HotkeyNavigationBehavior : BehaviorBase<FrameworkElement>
    {
        private static readonly DependencyProperty NavigateToViewProperty = DependencyProperty.Register(
            "NavigateToView", typeof(ViewBase), typeof(HotkeyNavigationBehavior));

        private readonly IGridHotkeyService gridHotkeyService;
        private readonly IDispatcherService dispatcherService;

        public HotkeyNavigationBehavior()
        {
            this.gridHotkeyService = ServiceResolver.Resolve<IGridHotkeyService>();
            this.dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
        }

        public ViewBase NavigateToView
        {
            get
            {
                return (ViewBase)this.GetValue(NavigateToViewProperty);
            }
            set
            {
                // SetCurrentValue keeps any binding on the property in place when the value is set
                // from code.
                this.SetCurrentValue(NavigateToViewProperty, value);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.gridHotkeyService.HotkeyTriggered += this.OnHotkeyTriggered;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            this.gridHotkeyService.HotkeyTriggered -= this.OnHotkeyTriggered;
        }

        private void OnHotkeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Everything, including the window check, runs through the UI dispatcher, since it
            // reads WPF elements and changes view model selection.
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (!this.ShouldNavigate())
                    return;

                // Other hotkey names are left unhandled for other listeners.
                switch (e.Name)
                {
                    case HotkeyName.ToggleSingleSplitView:
                        this.ToggleSingleSplitView();
                        e.SetHandled();
                        break;
                    case HotkeyName.SplitNext:
                        this.SelectNext();
                        e.SetHandled();
                        break;
                    case HotkeyName.SplitPrevious:
                        this.SelectPrevious();
                        e.SetHandled();
                        break;
                }
            });
        }

        private void SelectNext()
        {
            if (!(this.NavigateToView is GridViewModel grid))
                return;

            if (grid.Children.Any() == false)
                return;

            // Children are sorted by cell index, which is the row times the column count plus the
            // column. With 4 columns, row 1 column 2 sorts as 6.
            var orderedChildren = grid.Children.OrderBy(i => ((GridLayoutItem)i.LayoutItem).Row * GridHelper.Columns + ((GridLayoutItem)i.LayoutItem).Column).ToList();
            // With several children selected, the last one in grid order is the starting point, so
            // the step moves past the whole selection.
            var selected = orderedChildren.LastOrDefault(i => i.IsSelected);
            grid.SelectedChildren.Clear();
            if (selected == null)
            {
                orderedChildren.First().IsSelected = true;
                return;
            }

            var currentIndex = orderedChildren.IndexOf(selected);
            // Wraps around to the first child. With 4 children and the last one selected, (3 + 1)
            // % 4 gives index 0.
            var next = orderedChildren[(currentIndex + 1) % orderedChildren.Count];
            next.IsSelected = true;
        }

        private void SelectPrevious()
        {
            if (!(this.NavigateToView is GridViewModel grid))
                return;

            if (grid.Children.Any() == false)
                return;

            var orderedChildren = grid.Children.OrderBy(i => ((GridLayoutItem)i.LayoutItem).Row * GridHelper.Columns + ((GridLayoutItem)i.LayoutItem).Column).ToList();
            // Previous starts from the first selected child in grid order, the mirror image of
            // next.
            var selected = orderedChildren.FirstOrDefault(i => i.IsSelected);
            grid.SelectedChildren.Clear();
            if (selected == null)
            {
                orderedChildren.Last().IsSelected = true;
                return;
            }

            var currentIndex = orderedChildren.IndexOf(selected) - 1;
            // Stepping back from index 0 gives -1, which wraps to the last child at index Count -
            // 1.
            if (currentIndex < 0)
                currentIndex = orderedChildren.Count - 1;

            var previous = orderedChildren[currentIndex];
            previous.IsSelected = true;
        }

        private bool ShouldNavigate()
        {
            var gridViewModel = this.NavigateToView as GridViewModel;
            if (gridViewModel == null)
                return false;

            var gridWindow = gridViewModel.View.Element.FindParent<Window>();
            // Only a grid without a parent view counts, so nested grids do not react, and only
            // while its window is active.
            return gridViewModel.Parent == null && gridWindow.IsActive;
        }

        private void ToggleSingleSplitView()
        {
            var grid = this.NavigateToView as GridViewModel;
            if (grid == null)
                return;

            var gridWindow = grid.View.Element.FindParent<Window>();
            // The last entry of SelectedChildren is the one passed to the grid navigation. With no
            // selection, nothing happens.
            var selected = grid.SelectedChildren.LastOrDefault() as ViewBase;
            if (selected == null || !gridWindow.IsActive)
                return;

            NavigationHelper.NavigateInGrid(selected, this.NavigateToView);
        }
    }
}
