/*
 * Declares the recordings workspace view model, marked single-instance, with a handler for
 * workspace visibility changes.
 */
using System.ComponentModel;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Client.Application.Workspace;

namespace Client.Recording.WorkspaceRecordings
{
    [SingleInstance]
    public interface IRecordingsControlViewModel : IWorkspaceControlViewModel, INotifyPropertyChanged
    {
        void WorkspaceVisibilityChanged(object sender, DependencyPropertyChangedEventArgs args);
    }
}
