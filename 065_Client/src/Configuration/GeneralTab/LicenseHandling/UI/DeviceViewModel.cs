namespace Client.Configuration.GeneralTab.LicenseHandling.UI
{
    using Client.Common.UI.Controls.NaturalSorting;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// A device row with a fixed name and status. Each read of SortableName wraps the name for
    /// natural ordering, and filters match on both name and status.
    /// </summary>
    public class DeviceViewModel : IFilterable
    {
        public DeviceViewModel(string name, string status)
        {
            this.Name = name;
            this.Status = status;
        }

        public string Name { get; }

        public ComparableName SortableName => new ComparableName(this.Name);

        public string Status { get; }

        public object[] GetFilterableObjects()
        {
            return new object[] { this.Name, this.Status };
        }
    }
}
