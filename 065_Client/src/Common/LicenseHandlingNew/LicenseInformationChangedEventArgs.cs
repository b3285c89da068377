/*
 * Carries a changed license snapshot and, with the two-argument constructor, the previous one; the
 * one-argument constructor leaves OldValue null.
 */
using System;

namespace Client.Common.LicenseHandlingNew;

public class LicenseInformationChangedEventArgs : EventArgs
{
    public LicenseInformationChangedEventArgs(LicenseInformation newValue)
    {
        this.NewValue = newValue;
    }

    public LicenseInformationChangedEventArgs(LicenseInformation newValue, LicenseInformation oldValue)
    {
        this.NewValue = newValue;
        this.OldValue = oldValue;
    }

    public LicenseInformation NewValue { get; private set; }
    public LicenseInformation OldValue { get; private set; }
}
