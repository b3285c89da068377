using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;
using Client.Common.RenderWindow;

namespace Client.Configuration.Schedules.UI.ScheduleDetails
{
    /// <summary>
    /// Interaction logic for OverrideScheduleEditorDialog.xaml.
    /// </summary>
    public class OverrideScheduleEditorDialog : ChromeWindow, IComponentConnector
    {
        internal OverrideScheduleEditorDialog Window;

        private bool _contentLoaded;

        public OverrideScheduleEditorDialog()
        {
            InitializeComponent();
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "10.0.13.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            var resourceLocater = new System.Uri("/Client;component/configuration/schedules/ui/scheduledetails/overridescheduleeditordialog.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "10.0.13.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "10.0.13.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                Window = (OverrideScheduleEditorDialog)target;
            }
            else
            {
                _contentLoaded = true;
            }
        }
    }
}
