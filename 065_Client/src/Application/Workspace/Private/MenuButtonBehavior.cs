/*
 * Lets the LeftAlt key toggle keyboard focus between the menu button and whatever had focus
 * before. Initialize hooks KeyUp on the application's main window as it is at that moment, and
 * Uninitialize unhooks it while that window still exists. On each release, OnKeyUp searches the
 * window's visual tree for the MenuButtonControl.
 */
namespace Client.Application.Workspace.Private {
    #region Using directives
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.DependencyInjection;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.UIHelpers;
    #endregion

    public class MenuButtonBehavior : BehaviorBase<FrameworkElement> {
        #region Fields
        private IMenuButtonControlViewModel viewModel;
        private IInputElement previousFocusElement;
        #endregion
        #region Protected methods
        protected override void Initialize() {
            base.Initialize();
            Window mainWindow = System.Windows.Application.Current.MainWindow;
            viewModel = ServiceResolver.Resolve<IMenuButtonControlViewModel>();
            mainWindow.KeyUp += OnKeyUp;
        }

        protected override void Uninitialize() {
            base.Uninitialize();
            Window mainWindow = System.Windows.Application.Current.MainWindow;
            if (mainWindow != null) {
                mainWindow.KeyUp -= OnKeyUp;
            }
        }
        #endregion
        #region Private methods
        private void OnKeyUp(object sender, KeyEventArgs e) {
            // While Alt is involved, WPF reports Key.System and puts the real key in SystemKey,
            // which is why SystemKey is checked.
            if (e.SystemKey != Key.LeftAlt) {
                return;
            }
            DependencyObject source = sender as DependencyObject;
            MenuButtonControl menuButton = DataBindingHelper.FindChild<MenuButtonControl>(source, null);
            // A second release returns focus to the element remembered by the first one.
            if (menuButton.menuButton.IsFocused) {
                Keyboard.Focus(previousFocusElement);
            }
            else {
                previousFocusElement = Keyboard.FocusedElement;
                menuButton.menuButton.Focus();
            }
            // Marked handled so the key-up does not travel further.
            e.Handled = true;
        }
        #endregion
    }
}
