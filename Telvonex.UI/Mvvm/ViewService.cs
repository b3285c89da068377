using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// WPF windows for view models: the view model becomes the window's DataContext, is told when
    /// the window loads/unloads, and its window is remembered until closed. A window or message box is shown and a window
    /// activated on the UI thread, also when a caller asks from a worker thread (the what's-new splash is shown from Task.Run;
    /// service control's single-instance listener brings its dialog forward; a media profile update reports its failures).
    /// </summary>
    [SingleInstance]
    public class ViewService : IViewService
    {
        private readonly List<Window> openWindows = new List<Window>();

        private static Dispatcher UIDispatcher => Application.Current?.Dispatcher;

        public bool? ShowDialog<TView>(object owner, object viewModel) where TView : Window, new()
        {
            if (UIDispatcher?.CheckAccess() == false)
            {
                return UIDispatcher.Invoke(() => this.ShowDialog<TView>(owner, viewModel));
            }

            var window = this.CreateWindow<TView>(owner, viewModel);
            // A view model that ends its dialog through DialogResultCommand (wizards, OK/Cancel) ends this window,
            // also when it is shown again.
            if (viewModel is WindowViewModelBase windowViewModel)
            {
                windowViewModel.DialogResultCommand = new RelayCommand(result => window.DialogResult = (bool)result);
            }

            return window.ShowDialog();
        }

        public void Show<TView>(object viewModel) where TView : Window, new()
        {
            this.Show<TView>(null, viewModel);
        }

        public void Show<TView>(object owner, object viewModel) where TView : Window, new()
        {
            if (UIDispatcher?.CheckAccess() == false)
            {
                UIDispatcher.Invoke(() => this.Show<TView>(owner, viewModel));
                return;
            }

            this.CreateWindow<TView>(owner, viewModel).Show();
        }

        public bool? ShowNonMvvmDialog(object owner, Window dialog)
        {
            var ownerWindow = this.FindOwnerWindow(owner);

            if (ownerWindow != null && !ReferenceEquals(ownerWindow, dialog))
            {
                dialog.Owner = ownerWindow;
            }

            return dialog.ShowDialog();
        }

        public bool Activate(object viewModel)
        {
            if (UIDispatcher?.CheckAccess() == false)
            {
                return UIDispatcher.Invoke(() => this.Activate(viewModel));
            }

            var window = this.openWindows.FirstOrDefault(w => ReferenceEquals(w.DataContext, viewModel));

            if (window == null)
            {
                return false;
            }

            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            return window.Activate();
        }

        public MessageBoxResult ShowMessageBox(object owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return this.ShowMessageBox(owner, messageBoxText, caption, button, icon, MessageBoxResult.None);
        }

        public MessageBoxResult ShowMessageBox(object owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            if (UIDispatcher?.CheckAccess() == false)
            {
                return UIDispatcher.Invoke(() => this.ShowMessageBox(owner, messageBoxText, caption, button, icon, defaultResult));
            }

            var window = this.FindOwnerWindow(owner);
            return window != null
                ? MessageBox.Show(window, messageBoxText, caption, button, icon, defaultResult)
                : MessageBox.Show(messageBoxText, caption, button, icon, defaultResult);
        }

        public bool? ShowOpenFileDialog(object owner, OpenFileDialogSettings settings)
        {
            var dialog = new OpenFileDialog { Multiselect = settings.MultipleSelect, CheckFileExists = settings.CheckFileExists };
            return Show(dialog, this.FindOwnerWindow(owner), settings);
        }

        public bool? ShowSaveFileDialog(object owner, SaveFileDialogSettings settings)
        {
            var dialog = new SaveFileDialog { OverwritePrompt = settings.OverwritePrompt, CheckFileExists = settings.CheckFileExists };
            return Show(dialog, this.FindOwnerWindow(owner), settings);
        }

        /// <summary>
        /// A window is its own owner; a view model's owner is the window showing it.
        /// </summary>
        public Window FindOwnerWindow(object owner)
        {
            switch (owner)
            {
                case null:
                    return null;
                case Window window:
                    return window;
                case DependencyObject element:
                    return Window.GetWindow(element);
                case ViewModelBase viewModel when viewModel.View != null:
                    return viewModel.View.FindOwner();
                default:
                    return this.openWindows.FirstOrDefault(w => ReferenceEquals(w.DataContext, owner));
            }
        }

        private static bool? Show(FileDialog dialog, Window owner, FileDialogSettings settings)
        {
            dialog.Title = settings.Title;
            dialog.Filter = settings.Filter;
            dialog.FilterIndex = settings.FilterIndex;
            dialog.InitialDirectory = settings.InitialDirectory;
            dialog.RestoreDirectory = settings.RestoreDirectory;
            dialog.DefaultExt = settings.DefaultExt;
            dialog.AddExtension = settings.AddExtension;
            dialog.ValidateNames = settings.ValidateNames;
            dialog.FileName = settings.FileName;

            var result = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();

            if (result == true)
            {
                settings.FileName = dialog.FileName;
                settings.FileNames = dialog.FileNames;
            }

            return result;
        }

        private TView CreateWindow<TView>(object owner, object viewModel) where TView : Window, new()
        {
            var window = new TView { DataContext = viewModel };
            var ownerWindow = this.FindOwnerWindow(owner);

            if (ownerWindow != null && !ReferenceEquals(ownerWindow, window))
            {
                window.Owner = ownerWindow;
            }

            if (viewModel is ViewModelBase viewModelBase)
            {
                viewModelBase.View = new ElementView(window);
                // Both forms run: a view model does its load work in OnLoaded or in OnLoadedAsync (a dialog that
                // starts its job when shown, such as database maintenance).
                window.Loaded += (s, e) =>
                {
                    viewModelBase.OnLoaded();
                    viewModelBase.OnLoadedAsync().CrashOnFaulted();
                };
                window.Closed += (s, e) =>
                {
                    viewModelBase.OnUnloaded();
                    viewModelBase.OnUnloadedAsync().CrashOnFaulted();
                };
            }

            this.openWindows.Add(window);
            window.Closed += (s, e) => this.openWindows.Remove(window);
            return window;
        }
    }
}
