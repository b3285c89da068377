namespace Client.Tabs.Private.NewTab
{
    using System;
    using System.Windows.Input;
    using System.Windows.Media;

    using Client.Themes;

    using JetBrains.Annotations;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// One new-tab menu entry: a header, a command and an icon. Every constructor assigns all
    /// three, so none of them starts out null.
    /// </summary>
    public class MenuItemViewModel : ViewModelBase
    {
        public MenuItemViewModel([NotNull] string header)
        {
            this.Header = header;
            // With no action given, the command does nothing when run.
            this.Command = new RelayCommand(() => { });
            this.Image = ThemeImageConstants.EmptyImage;
        }

        public MenuItemViewModel([NotNull] string header, [NotNull] Action<object> execute)
        {
            this.Header = header;
            // A null predicate is passed for can-execute, which leaves whether the command can run
            // up to RelayCommand.
            this.Command = new RelayCommand(execute, null);
            this.Image = ThemeImageConstants.EmptyImage;
        }

        public MenuItemViewModel([NotNull] string header, [NotNull] Action<object> execute, [NotNull] Predicate<object> canExecute)
        {
            this.Header = header;
            this.Command = new RelayCommand(execute, canExecute);
            this.Image = ThemeImageConstants.EmptyImage;
        }

        public MenuItemViewModel([NotNull] string header, [NotNull] Action<object> execute, [NotNull] Predicate<object> canExecute, [NotNull] ImageSource image)
        {
            this.Header = header;
            this.Command = new RelayCommand(execute, canExecute);
            this.Image = image;
        }

        public string Header
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public ICommand Command
        {
            get
            {
                return this.Get<ICommand>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Separate from the command's can-execute; nothing in this file sets it.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public ImageSource Image
        {
            get
            {
                return this.Get<ImageSource>();
            }

            set
            {
                this.Set(value);
            }
        }
    }
}
