/*
 * Lists four credential actions, valued 0 to 3 in declaration order.
 */
namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    internal enum ActionType
    {
        SetPassword,

        AddUser,

        RemoveUser,

        ListUsers
    }
}
