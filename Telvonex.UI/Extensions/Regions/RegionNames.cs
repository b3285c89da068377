namespace Telvonex.UI.Extensions.Regions
{
    /// <summary>
    /// Names of the requests a view raises through <see cref="AppServices.RaiseRequestEvent"/>.
    /// </summary>
    public static class RegionNames
    {
        public const string SwitchView = nameof(SwitchView);
    }
}
