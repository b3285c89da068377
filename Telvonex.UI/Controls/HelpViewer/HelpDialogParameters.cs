using System;

namespace Telvonex.UI.Controls.HelpViewer
{
    /// <summary>
    /// What the help dialog opens: the page, the help folder the contents links are under, the contents file, the
    /// title, whether the contents pane is hidden and the contents pane's first width.
    /// </summary>
    public class HelpDialogParameters
    {
        public HelpDialogParameters(Uri page, string helpPath, string contentsFile, string title, bool hideNavigation, double navigationWidth)
        {
            this.Page = page;
            this.HelpPath = helpPath;
            this.ContentsFile = contentsFile;
            this.Title = title;
            this.HideNavigation = hideNavigation;
            this.NavigationWidth = navigationWidth;
        }

        public Uri Page { get; }

        public string HelpPath { get; }

        public string ContentsFile { get; }

        public string Title { get; }

        public bool HideNavigation { get; }

        public double NavigationWidth { get; }
    }
}
