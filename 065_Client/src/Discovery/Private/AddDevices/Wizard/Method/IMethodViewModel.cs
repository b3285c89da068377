namespace Client.Discovery.Private.AddDevices.Wizard.Method
{
    /// <summary>
    /// What callers use of <see cref="MethodViewModel"/>.
    /// </summary>
    internal interface IMethodViewModel
    {
        bool IsSiteDesigner { get; set; }
    }
}
