/*
 * Base for navigation behaviors that read the hotspot and view navigation switches from the
 * associated element's tab view model.
 */
namespace Client.Views.Navigation.Private.Behaviors
{
    using System.Windows;

    using Telvonex.UI.Mvvm;

    public class NavigationBehaviorBase<T> : BehaviorBase<T>
        where T : FrameworkElement
    {
        protected bool IsHotspotNavigationEnabled
        {
            get
            {
                // A DataContext that is null or not a NavigationTabViewModelBase makes both
                // properties false.
                var viewModel = AssociatedObject.DataContext as NavigationTabViewModelBase;
                return viewModel != null && viewModel.IsHotspotNavigationEnabled;
            }
        }

        protected bool IsViewNavigationEnabled
        {
            get
            {
                var viewModel = AssociatedObject.DataContext as NavigationTabViewModelBase;
                return viewModel != null && viewModel.IsViewNavigationEnabled;
            }
        }
    }
}
