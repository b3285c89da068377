/*
 * Hides a search control's text while a toggle button is unchecked and brings it back when the
 * button is checked again. Uncheck saves the current text and blanks the control. Check restores
 * the saved text only if the control is still empty. Load replays whichever handler matches the
 * button's current state.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls;

namespace Client.Views.Tab.Navigation.Private.Behaviors
{
    public class BasicSearchBehavior : BehaviorBase<ToggleButton>
    {
        #region Fields
        public static readonly DependencyProperty SearchTextBlockProperty = DependencyProperty.Register("SearchTextBlock", typeof(SearchControl), typeof(BasicSearchBehavior));
        /// <summary>
        /// Text taken from the search control at the last uncheck; it stays null until the first
        /// uncheck.
        /// </summary>
        private string savedSearch;
        #endregion
        #region Properties
        public SearchControl SearchTextBlock { get => (SearchControl)GetValue(SearchTextBlockProperty); set => SetValue(SearchTextBlockProperty, value); }
        #endregion
        #region Lifecycle
        protected override void Initialize()
        {
            base.Initialize();
            savedSearch = null;

            AssociatedObject.Checked += OnChecked;
            AssociatedObject.Unchecked += OnUnchecked;
            AssociatedObject.Loaded += OnLoaded;

            // Loaded does not fire again for an element that is already loaded, so the handler is
            // run here by hand to apply the current check state.
            if (AssociatedObject.IsLoaded)
            {
                OnLoaded(this, new RoutedEventArgs());
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.Checked -= OnChecked;
            AssociatedObject.Unchecked -= OnUnchecked;
            AssociatedObject.Loaded -= OnLoaded;
        }
        #endregion

        #region Event callbacks

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.IsChecked.GetValueOrDefault())
            {
                OnChecked(this, new RoutedEventArgs());
            }
            else
            {
                OnUnchecked(this, new RoutedEventArgs());
            }
        }

        private void OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (SearchTextBlock == null)
            {
                return;
            }

            savedSearch = SearchTextBlock.Text;
            SearchTextBlock.Text = string.Empty;
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // Text the user typed while the button was unchecked is kept and not overwritten. If
            // no uncheck has happened yet, savedSearch is null and the control's text is set to
            // null.
            if (SearchTextBlock == null || !string.IsNullOrWhiteSpace(SearchTextBlock.Text))
            {
                return;
            }

            SearchTextBlock.Text = savedSearch;
        }

        #endregion
    }
}
