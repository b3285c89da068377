namespace Client.Configuration.Server.License.Data
{
    /// <summary>
    /// A country the licence registration form offers.
    /// </summary>
    public class Country
    {
        public Country(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
