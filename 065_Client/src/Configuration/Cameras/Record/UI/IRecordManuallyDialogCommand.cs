namespace Client.Configuration.Cameras.Record.UI
{
    /// <summary>
    /// What callers use of <see cref="RecordManuallyDialogCommand"/>: opens the record manually
    /// dialog.
    /// </summary>
    internal interface IRecordManuallyDialogCommand : System.Windows.Input.ICommand
    {
    }
}
