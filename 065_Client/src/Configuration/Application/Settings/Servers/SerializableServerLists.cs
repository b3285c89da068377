namespace Client.Configuration.Application.Settings.Servers
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The user's server lists as stored in the user's settings.
    /// </summary>
    [Serializable]
    public class SerializableServerLists
    {
        public List<SerializableServerList> Lists { get; set; } = new List<SerializableServerList>();
    }
}
