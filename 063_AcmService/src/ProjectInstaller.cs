/*
 * Configures how installer tools register the server as a Windows service: it runs under the
 * LocalSystem account and starts automatically with a delay. It depends on winmgmt, and on older
 * Windows versions also on further system services. The service name is the product name from
 * AcmProductInformation.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.ServiceProcess;
using CA.Core.ApplicationSettings;
using AcmConfig.ApplicationSettings;
using CA.Core.OS;

namespace AcmService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        #region Constructors and Destructor

        public ProjectInstaller()
        {
            // Must run first, because it creates serviceInstaller and sets the winmgmt dependency
            // that the concatenation below extends.
            InitializeComponent();

            IProductInformation productInfo = new AcmProductInformation();
            serviceInstaller.ServiceName = productInfo.ProductName;

            IList<string> additionalServiceDependencies = new List<string>();
            // Example: on XP the final list is winmgmt, RasMan, HTTPFilter; on Vista it is
            // winmgmt, RasMan; on versions none of these checks match, winmgmt alone.
            if (WindowsVersion.IsXP || WindowsVersion.IsServer2003 || WindowsVersion.IsVista)
            {
                additionalServiceDependencies.Add("RasMan");
            }

            if (WindowsVersion.IsXP)
            {
                additionalServiceDependencies.Add("HTTPFilter");
            }

            serviceInstaller.ServicesDependedOn = serviceInstaller.ServicesDependedOn.Concat(additionalServiceDependencies).ToArray();
        }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Fields

        private readonly IContainer components;

        #endregion Fields

        #region Service installer members

        private ServiceProcessInstaller serviceProcessInstaller;
        private ServiceInstaller serviceInstaller;

        private void InitializeComponent()
        {
            serviceProcessInstaller = new ServiceProcessInstaller();
            serviceInstaller = new ServiceInstaller();

            serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            serviceProcessInstaller.Password = null;
            serviceProcessInstaller.Username = null;
            serviceInstaller.ServicesDependedOn = new string[] {"winmgmt"};
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            serviceInstaller.DelayedAutoStart = true;

            Installers.AddRange(new Installer[] {serviceProcessInstaller, serviceInstaller});
        }

        #endregion
    }
}
