/*
 * Window for editing an event's categories; its constructor only loads the XAML layout, and the
 * dialog's logic lives in its view model.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.RenderWindow;
using Client.Configuration.EventCategories;

namespace Client.Views.Tab.Playback.Event.Private
{
    public partial class EditEventDialog : ChromeWindow
    {
        public EditEventDialog() 
        {
            InitializeComponent();
        }
    }
}
