namespace Client.Configuration.Server.License.Data
{
    /// <summary>
    /// A US state the licence registration form offers.
    /// </summary>
    public class USState
    {
        public USState(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
