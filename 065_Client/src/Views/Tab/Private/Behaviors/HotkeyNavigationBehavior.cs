/*
 * Reacts to grid hotkeys for the GridViewModel bound through NavigateToView. It moves selection to
 * the next or previous child, or navigates the last selected child with
 * NavigationHelper.NavigateInGrid. Services are resolved in the constructor, and the hotkey
 * subscription lives between Initialize and Uninitialize. Each hotkey is run on the UI thread,
 * gated by ShouldNavigate, and dispatched by name. Children are ordered row-major by their grid
 * position, and selection wraps at both ends.
 */
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.Customization;
using Client.Common.UI.UIHelpers;
using Client.Application.Hotkey.Settings;
using Client.Application.Hotkey;
using Client.Views.Add.Grid.Private;
using Client.Views.Data;
using Client.Views.Grid;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Tab.Private.Behaviors
{
    internal class HotkeyNavigationBehavior : BehaviorBase<FrameworkElement>
    {
        private static readonly DependencyProperty NavigateToViewProperty =
            DependencyProperty.Register(nameof(NavigateToView), typeof(ViewBase), typeof(HotkeyNavigationBehavior));
        private readonly IGridHotkeyService gridHotkeyService;
        private readonly IDispatcherService dispatcherService;
        private readonly ICustomizationClientSettings clientSettings;
        private readonly ILog log = Log.Create();

        public HotkeyNavigationBehavior()
        {
            this.gridHotkeyService = ServiceResolver.Resolve<IGridHotkeyService>();
            this.dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
            this.clientSettings = ServiceResolver.Resolve<ICustomizationClientSettings>();
        }

        public ViewBase NavigateToView
        {
            get => (ViewBase)GetValue(NavigateToViewProperty);
            // SetCurrentValue changes the value without replacing a binding set on the property.
            set => SetCurrentValue(NavigateToViewProperty, value);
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
            // All checks, and the SetHandled calls, run inside the delegate passed to the
            // dispatcher.
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                if (!ShouldNavigate())
                {
                    log.Trace(() => $"Hotkey '{e.Name}' ignored: ShouldNavigate=false");
                    return;
                }

                // Any other hotkey name is ignored and left unhandled.
                switch (e.Name)
                {
                    case HotkeyName.ToggleSingleSplitView:
                        ToggleSingleSplitView();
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
            var gridView = this.NavigateToView as GridViewModel;

            if (gridView == null || !gridView.Children.Any())
                return;

            // The sort key is Row * Columns + Column; with 3 columns, the cell at row 1, column 2
            // gets key 5. Every child's LayoutItem must be a GridLayoutItem for the cast to
            // succeed.
            var children = gridView.Children.OrderBy(i => ((GridLayoutItem)i.LayoutItem).Row * GridHelper.Columns + ((GridLayoutItem)i.LayoutItem).Column).ToList();
            // When several children are selected, Next starts from the last of them in grid order,
            // while Previous starts from the first.
            var selected = children.LastOrDefault(i => i.IsSelected);

            // The existing selection is cleared before a single child's IsSelected is set.
            gridView.SelectedChildren.Clear();

            if (selected == null)
            {
                children.First().IsSelected = true;
                return;
            }

            var index = children.IndexOf(selected);
            // Example: with 4 children and index 3 selected, (3 + 1) % 4 selects index 0.
            children[(index + 1) % children.Count].IsSelected = true;
        }

        private void SelectPrevious()
        {
            var gridView = this.NavigateToView as GridViewModel;

            if (gridView == null || !gridView.Children.Any())
                return;

            var children = gridView.Children.OrderBy(i => ((GridLayoutItem)i.LayoutItem).Row * GridHelper.Columns + ((GridLayoutItem)i.LayoutItem).Column).ToList();
            var selected = children.FirstOrDefault(i => i.IsSelected);

            gridView.SelectedChildren.Clear();

            if (selected == null)
            {
                // With nothing selected, Previous starts from the last child.
                children.Last().IsSelected = true;
                return;
            }

            var index = children.IndexOf(selected) - 1;
            // Example: index 0 becomes -1 and wraps to Count - 1.
            if (index < 0)
            {
                index = children.Count - 1;
            }
            children[index].IsSelected = true;
        }

        private bool ShouldNavigate()
        {
            var gridView = this.NavigateToView as GridViewModel;

            if (gridView == null)
                return false;
            var window = gridView.View.Element.FindParent<Window>();
            // Only a top-level grid (one with no parent) reacts, and only while its window is
            // active or the JoystickBackgroundControl setting is on.
            return gridView.Parent == null && (window.IsActive || this.clientSettings.JoystickBackgroundControl);

        }
        
        private void ToggleSingleSplitView()
        {
            var gridView = this.NavigateToView as GridViewModel;

            if (gridView == null)
                return;
            
            var window = gridView.View.Element.FindParent<Window>();
           
            // This takes the last entry of SelectedChildren in collection order, not grid order,
            // and repeats the window check from ShouldNavigate.
            if (!(gridView.SelectedChildren.LastOrDefault() is ViewBase selectedView) || (!window.IsActive && !this.clientSettings.JoystickBackgroundControl))
                return;

            NavigationHelper.NavigateInGrid(selectedView, this.NavigateToView);

        }
    }
}
