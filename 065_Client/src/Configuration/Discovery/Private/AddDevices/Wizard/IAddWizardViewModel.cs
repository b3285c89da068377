namespace Client.Configuration.Discovery.Private.AddDevices.Wizard
{
    /// <summary>
    /// The add-and-configure wizard dialog.
    /// </summary>
    internal interface IAddWizardViewModel
    {
    }
}
