/*
 * Event data that carries the view model hosting a file-browse request, fixed when the event data
 * is created.
 */
using Telvonex.UI.Mvvm;
using System;

namespace Client.Management.ExportImport.Internal.Import
{
    public class BrowseFileEventArgs : EventArgs
    {
        public BrowseFileEventArgs(IViewModelBase hostViewModel)
        {
            HostViewModel = hostViewModel;
        }

        public IViewModelBase HostViewModel { get; }
    }
}
