/*
 * Scrolls the attached framework element into view whenever the bound IsSelected value turns true,
 * and once more on attach if it is already true. The check on attach is needed because the change
 * callback ignores changes while no element is attached.
 */
using System.Windows;

using Telvonex.UI.Mvvm;

using JetBrains.Annotations;

namespace Client.Application.ViewNavigation
{
    public class BringSelectedItemIntoViewBehavior : BehaviorBase<FrameworkElement>
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(BringSelectedItemIntoViewBehavior),
                new PropertyMetadata(OnIsSelectedChanged));

        [UsedImplicitly]
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();

            if (IsSelected)
            {
                AssociatedObject.BringIntoView();
            }
        }

        /// <summary>
        /// A change to false does nothing, and nothing is scrolled back out of view.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (BringSelectedItemIntoViewBehavior)d;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                behavior.AssociatedObject.BringIntoView();
            }
        }
    }
}
