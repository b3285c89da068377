/*
 * Base for license configuration items: it fixes the licenses group and icon and limits access to
 * users who may manage the system. It also gives subclasses a helper that logs any exception
 * raised while listening for license status changes, together with its message.
 */
using Telvonex.Core.Logging;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using System;
using System.Windows;

namespace Client.Configuration.Workspace
{
    public abstract class LicenseConfigurationItemBase : ConfigurationItemBase
    {
        public override string Group
        {
            get { return Resources.Configuration_Group_Licenses; }
        }

        public override string IconTemplate
        {
            get { return IconKeys.LicensesIconTemplate; }
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        protected void OnLicenseStatusUpdateError(Exception e)
        {
            Log.Error("Exception thrown when listening to license changes. {0} {1}", e, e.Message);
        }
    }
}
