/*
 * Code-behind for a user control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Client.Recording.WorkspaceRecordings.Private
{
    public partial class SearchProgressControl : UserControl
    {
        public SearchProgressControl()
        {
            this.InitializeComponent();
        }
    }
}
