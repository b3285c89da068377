/*
 * Holds a target SID, a target role and a dirty flag, with three methods tagged JsBridgeMethod
 * that set the flag or read the SID and role. The constructor and ClearPrivileges reset all three
 * values to empty defaults.
 */
namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs.PermissionConfiguration
{
    using WindowsClientApi.Common.UserHandling;
    using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;
    using Telvonex.Core.Logging;

    internal class AcsPermissionBridge
    {
        public AcsPermissionBridge()
        {
            this.ClearPrivileges();
        }

        public bool IsDirty { get; private set; }
        public string TargetSid { get; set; }
        public RoleTypeDto TargetRole { get; set; }

        [JsBridgeMethod]
        public void OnDirtyChanged(bool value)
        { 
            // The flag changes only through this callback or ClearPrivileges; nothing in this
            // class works it out.
            this.IsDirty = value;
            Log.Debug($"{nameof(AcsPermissionBridge)}.{nameof(this.OnDirtyChanged)}({value})");
        }

        [JsBridgeMethod]
        public string GetTargetSid()
        {
            return this.TargetSid;
        }

        [JsBridgeMethod]
        public string GetTargetRole()
        {
            // Gives the enum member name, so the reset value RoleTypeDto.None returns "None".
            return this.TargetRole.ToString();
        }

        public void ClearPrivileges()
        {
            this.IsDirty = false;
            this.TargetSid = string.Empty;
            this.TargetRole = RoleTypeDto.None;
        }
    }
}
