using System;
using System.Collections.Generic;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Controls.HelpViewer
{
    /// <summary>
    /// The help dialog's page, title, contents, zoom and contents width. Made by the help service's
    /// Func&lt;HelpDialogParameters, IHelpDialogViewModel&gt;; the first width comes from the parameters it is made with.
    /// </summary>
    public class HelpDialogViewModel : WindowViewModelBase, IHelpDialogViewModel
    {
        public HelpDialogViewModel(HelpDialogParameters parameters)
        {
            this.CloseCommand = new RelayCommand(() => this.Close());
            this.ZoomLevel = 100;
            this.NavigationWidth = new GridLength(parameters.NavigationWidth);
            this.Load(parameters);
        }

        public string Title
        {
            get { return this.Get<string>(); }
            private set { this.Set(value); }
        }

        public Uri Page { get; private set; }

        public bool HideNavigation
        {
            get { return this.Get<bool>(); }
            private set { this.Set(value); }
        }

        public IList<HelpContentsEntry> Contents
        {
            get { return this.Get<IList<HelpContentsEntry>>(); }
            private set { this.Set(value); }
        }

        public int ZoomLevel
        {
            get { return this.Get<int>(); }
            set { this.Set(value); }
        }

        public GridLength NavigationWidth
        {
            get { return this.Get<GridLength>(); }
            set { this.Set(value); }
        }

        public void Load(HelpDialogParameters parameters)
        {
            this.Title = parameters.Title;
            this.HideNavigation = parameters.HideNavigation;
            this.Contents = HelpContentsEntry.Read(parameters.ContentsFile, parameters.HelpPath);
            this.Page = parameters.Page;
            // raised for the same page too, so a page browsed away from is opened again
            this.OnPropertyChanged(nameof(this.Page));
        }
    }
}
