namespace Telvonex.Vehicle.Data.Service.Component.Model
{
    /// <summary>
    /// Class that represents the ACS "Component", previously known as the ACAP/plugin
    /// </summary>
    public class Component
    {
        public Component(string id, string version)
        {
            Id = id;
            Version = version;
        }

        public string Id { get; set; }
        public string Version { get; }
    }
}
