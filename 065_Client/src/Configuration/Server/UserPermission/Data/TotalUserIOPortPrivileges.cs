/*
 * Holds read and write privileges for I/O ports as change-notifying properties; both start false,
 * and Clone returns a separate copy with the same two values.
 */
using System;
using Telvonex.UI.Mvvm;


namespace Client.Configuration.Server.UserPermission.Data;

public class TotalUserIOPortPrivileges : Notifier, ICloneable
{
    public TotalUserIOPortPrivileges()
    {
        HasReadAccess = false;
        HasWriteAccess = false;
    }

    public bool HasReadAccess
    {
        get => Get<bool>(nameof(HasReadAccess));
        set => Set(value, nameof(HasReadAccess));
    }

    public bool HasWriteAccess
    {
        get => Get<bool>(nameof(HasWriteAccess));
        set => Set(value, nameof(HasWriteAccess));
    }

    public object Clone()
    {
        return new TotalUserIOPortPrivileges
        {
            HasReadAccess = HasReadAccess,
            HasWriteAccess = HasWriteAccess
        };
    }
}
