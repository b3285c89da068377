/*
 * Makes the program single-instance: a later launch makes the framework call OnStartupNextInstance
 * in the running process, which brings the existing application forward through App. OnRun has an
 * empty body, so Run starts no main form from this class.
 */
using System.Reflection;
using ServiceControl.Process;
using ServiceControl.Properties;
using Telvonex.Core.Logging;
using Microsoft.VisualBasic.ApplicationServices;
using MessageBox = System.Windows.MessageBox;

namespace Admin.Process
{
    public class SingleInstanceApplication : WindowsFormsApplicationBase
    {
        public SingleInstanceApplication(AuthenticationMode mode) : base(mode)
        {
            InitializeAppProperties();
        }

        public SingleInstanceApplication()
        {
            InitializeAppProperties();
        }

        /// <summary>
        /// Must be assigned before a second launch arrives, because OnStartupNextInstance calls
        /// Activate on it without a null check.
        /// </summary>
        public IActivateApplication App { get; set; }

        protected virtual void InitializeAppProperties()
        {
            IsSingleInstance = true;
            EnableVisualStyles = true;
        }

        protected override void OnRun()
        {
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            base.OnStartupNextInstance(eventArgs);
            try
            {
                // Only a TargetInvocationException from activation is logged and shown to the
                // user; any other exception propagates.
                App.Activate();
            }
            catch (TargetInvocationException invocationException)
            {
                Telvonex.Core.Logging.Log.Warn(invocationException);
                MessageBox.Show(Resources.SingleInstanceApplication_ErrorMessage, Resources.SingleInstanceApplication_ErrorTitle,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }
    }
}
