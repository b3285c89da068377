namespace WindowsClientApi.DeviceHandling.IO;

/// <summary>
/// The state of an I/O port as the client shows it: Active/Inactive (Open/Closed for a contact), Changing while the
/// device sets it, Pending while the client waits for the answer, Offline when the device can't be reached.
/// </summary>
public enum IOState
{
    Unknown,
    Active,
    Inactive,
    Changing,
    Open,
    Closed,
    Pending,
    Offline,

    // The names the rule editors give the same states: an output set high or low, and the older I/O trigger
    // dialog's two choices (first Output, then Input, in the order the newer dialog lists Active and Inactive).
    High = Active,
    Low = Inactive,
    Output = Active,
    Input = Inactive,
}
