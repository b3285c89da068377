namespace Client.Configuration.Application.Settings.Servers
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// A server as stored in the user's settings. The password is kept only protected for the
    /// current Windows user (see <see cref="ProtectedPassword"/>).
    /// </summary>
    [Serializable]
    public class SerializableServerData
    {
        public string Name { get; set; }

        public Guid ServerId { get; set; }

        public Guid InventoryId { get; set; }

        public string Address { get; set; }

        [XmlElement(IsNullable = true)]
        public int? Port { get; set; }

        public string Domain { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// The password, protected with the current user's data protection key, base64.
        /// </summary>
        public string ProtectedPassword { get; set; }

        public bool IsUsingCurrentUser { get; set; }

        public bool IsSavingCredentials { get; set; }

        public bool IsRemoteAccessServer { get; set; }

        public bool IsRemoteAccessV2Server { get; set; }

        public int AuthenticationMode { get; set; }
    }
}
