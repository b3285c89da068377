using System.Windows;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Attached behaviour that connects an element to the view model in its DataContext the way
    /// <see cref="ViewService"/> connects a window: the view model gets the element as its view,
    /// and is told when the element is loaded and unloaded.
    /// </summary>
    public static class ViewServiceBehaviors
    {
        public static readonly DependencyProperty IsConnectedToViewModelProperty = DependencyProperty.RegisterAttached(
            "IsConnectedToViewModel", typeof(bool), typeof(ViewServiceBehaviors), new PropertyMetadata(false, OnIsConnectedToViewModelChanged));

        public static bool GetIsConnectedToViewModel(DependencyObject element)
        {
            return (bool)element.GetValue(IsConnectedToViewModelProperty);
        }

        public static void SetIsConnectedToViewModel(DependencyObject element, bool value)
        {
            element.SetValue(IsConnectedToViewModelProperty, value);
        }

        private static void OnIsConnectedToViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement element))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                element.Loaded += OnLoaded;
                element.Unloaded += OnUnloaded;
                element.DataContextChanged += OnDataContextChanged;

                if (element.IsLoaded)
                {
                    OnLoaded(element, new RoutedEventArgs());
                }
            }
            else
            {
                element.Loaded -= OnLoaded;
                element.Unloaded -= OnUnloaded;
                element.DataContextChanged -= OnDataContextChanged;
            }
        }

        // The view model an element has loaded and not yet unloaded: each is loaded once per visit, also when the
        // element is switched on or takes its view model while it is already loaded.
        private static readonly DependencyProperty LoadedViewModelProperty = DependencyProperty.RegisterAttached(
            "LoadedViewModel", typeof(ViewModelBase), typeof(ViewServiceBehaviors), new PropertyMetadata(null));

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            if (element.DataContext is ViewModelBase viewModel && element.GetValue(LoadedViewModelProperty) != viewModel)
            {
                element.SetValue(LoadedViewModelProperty, viewModel);
                viewModel.View = new ElementView(element);
                // both forms run, as for the windows ViewService shows
                viewModel.OnLoaded();
                viewModel.OnLoadedAsync().CrashOnFaulted();
            }
        }

        // A template shown again for another view model of its type keeps its elements and takes the new
        // DataContext: the old view model is told it is unloaded, the new one that it is loaded. An old view model
        // that switches its element off as it unloads (LiveView's ViewFrameViewModel) leaves it switched on for the
        // new one, so each later swap also loads and unloads.
        private static void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (((FrameworkElement)sender).IsLoaded)
            {
                OnUnloaded(sender, null);
                SetIsConnectedToViewModel((FrameworkElement)sender, true);
                OnLoaded(sender, null);
            }
        }

        private static void OnUnloaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            if (element.GetValue(LoadedViewModelProperty) is ViewModelBase viewModel)
            {
                element.ClearValue(LoadedViewModelProperty);
                viewModel.OnUnloaded();
                viewModel.OnUnloadedAsync().CrashOnFaulted();
            }
        }
    }
}
