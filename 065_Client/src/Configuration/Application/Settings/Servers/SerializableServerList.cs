namespace Client.Configuration.Application.Settings.Servers
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A server list as stored in the user's settings.
    /// </summary>
    [Serializable]
    public class SerializableServerList
    {
        public string Name { get; set; }

        public List<SerializableServerData> Servers { get; set; } = new List<SerializableServerData>();
    }
}
