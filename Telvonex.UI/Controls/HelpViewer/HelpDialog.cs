using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telvonex.UI.Controls.HelpViewer
{
    /// <summary>
    /// The help window: the contents tree, a splitter and the page in a browser; its data context is an
    /// <see cref="IHelpDialogViewModel"/>. Page changes may come from another thread, so they are handed to the
    /// window's dispatcher.
    /// </summary>
    public class HelpDialog : Window
    {
        // OLECMDID_OPTICAL_ZOOM and OLECMDEXECOPT_DONTPROMPTUSER of the browser's ExecWB
        private const int OpticalZoom = 63;
        private const int DontPromptUser = 2;

        private readonly WebBrowser browser = new WebBrowser();

        public HelpDialog()
        {
            this.Width = 1000;
            this.Height = 700;
            this.SetBinding(TitleProperty, new System.Windows.Data.Binding(nameof(HelpDialogViewModel.Title)));

            var entryTemplate = new HierarchicalDataTemplate(typeof(HelpContentsEntry)) { ItemsSource = new System.Windows.Data.Binding(nameof(HelpContentsEntry.Children)) };
            var entryText = new FrameworkElementFactory(typeof(TextBlock));
            entryText.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(HelpContentsEntry.Title)));
            entryTemplate.VisualTree = entryText;
            var contents = new TreeView { ItemTemplate = entryTemplate };
            contents.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding(nameof(HelpDialogViewModel.Contents)));
            contents.SelectedItemChanged += (s, e) =>
            {
                if (e.NewValue is HelpContentsEntry entry && entry.Page != null)
                {
                    this.browser.Navigate(entry.Page);
                }
            };

            var splitter = new GridSplitter { Width = 5, HorizontalAlignment = HorizontalAlignment.Stretch };
            var hidden = new System.Windows.Data.Binding(nameof(HelpDialogViewModel.HideNavigation)) { Converter = new HiddenConverter() };
            contents.SetBinding(VisibilityProperty, hidden);
            splitter.SetBinding(VisibilityProperty, hidden);

            var navigationColumn = new ColumnDefinition();
            navigationColumn.SetBinding(ColumnDefinition.WidthProperty, new System.Windows.Data.Binding(nameof(IHelpDialogViewModel.NavigationWidth)) { Mode = BindingMode.TwoWay });
            var grid = new Grid();
            grid.ColumnDefinitions.Add(navigationColumn);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.SetColumn(splitter, 1);
            Grid.SetColumn(this.browser, 2);
            grid.Children.Add(contents);
            grid.Children.Add(splitter);
            grid.Children.Add(this.browser);

            var close = new Button { Content = "Close", MinWidth = 75, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            close.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, new System.Windows.Data.Binding(nameof(HelpDialogViewModel.CloseCommand)));
            var panel = new DockPanel();
            DockPanel.SetDock(close, Dock.Bottom);
            panel.Children.Add(close);
            panel.Children.Add(grid);
            this.Content = panel;

            this.browser.LoadCompleted += (s, e) => this.ApplyZoom();
            this.DataContextChanged += this.OnDataContextChanged;
        }

        private IHelpDialogViewModel ViewModel => this.DataContext as IHelpDialogViewModel;

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IHelpDialogViewModel oldViewModel)
            {
                oldViewModel.PropertyChanged -= this.OnViewModelPropertyChanged;
            }

            if (e.NewValue is IHelpDialogViewModel newViewModel)
            {
                newViewModel.PropertyChanged += this.OnViewModelPropertyChanged;
                this.Navigate();
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IHelpDialogViewModel.Page))
            {
                this.Dispatcher.BeginInvoke(new Action(this.Navigate));
            }
            else if (e.PropertyName == nameof(IHelpDialogViewModel.ZoomLevel))
            {
                this.Dispatcher.BeginInvoke(new Action(this.ApplyZoom));
            }
        }

        private void Navigate()
        {
            if (this.ViewModel?.Page != null)
            {
                this.browser.Navigate(this.ViewModel.Page);
            }
        }

        private void ApplyZoom()
        {
            var viewModel = this.ViewModel;
            var activeX = typeof(WebBrowser).GetProperty("ActiveXInstance", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(this.browser);
            if (viewModel == null || activeX == null || this.browser.Document == null)
            {
                return;
            }

            activeX.GetType().InvokeMember("ExecWB", BindingFlags.InvokeMethod, null, activeX, new object[] { OpticalZoom, DontPromptUser, viewModel.ZoomLevel, IntPtr.Zero });
        }

        private class HiddenConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return value is true ? Visibility.Collapsed : Visibility.Visible;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
