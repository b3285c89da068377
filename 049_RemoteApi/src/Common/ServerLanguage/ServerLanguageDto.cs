using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerLanguage
{
    /// <summary>
    /// A language of a server, by code (e.g. "en-US") and display name.
    /// </summary>
    [DataContract]
    public class ServerLanguageDto : Dto
    {
        public ServerLanguageDto(Guid serverId, string languageCode, string languageName = null)
            : base(serverId)
        {
            LanguageCode = languageCode;
            LanguageName = languageName;
        }

        [DataMember]
        public string LanguageCode { get; private set; }

        [DataMember]
        public string LanguageName { get; private set; }
    }
}
