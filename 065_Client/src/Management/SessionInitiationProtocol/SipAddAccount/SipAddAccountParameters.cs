/*
 * Immutable holder for one SIP account read from a CSV row: enabled, default and auto-answer
 * flags, the text fields, and the transport mode.
 */
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;
namespace Client.Management.SessionInitiationProtocol.SipAddAccount
{
    public class SipAddAccountParameters
    {
        /// <summary>
        /// Arguments are stored unchanged with no validation. When built by the CSV import, Domain
        /// and Registrar are empty strings if their columns were absent, and the other values come
        /// straight from cells.
        /// </summary>
        public SipAddAccountParameters(bool enabled, bool isDefault, bool autoAnswerEnabled, string name, string userId, string domain, string password, string authenticationId, string callerId, string registrar, TransportMode transportMode)
        {
            Enabled = enabled;
            IsDefault = isDefault;
            AutoAnswerEnabled = autoAnswerEnabled;
            Name = name;
            UserId = userId;
            Domain = domain;
            Password = password;
            AuthenticationId = authenticationId;
            CallerId = callerId;
            Registrar = registrar;
            TransportMode = transportMode;
        }

        public bool Enabled { get;  }
        public bool IsDefault { get;  }
        public bool AutoAnswerEnabled { get;  }
        public string Name { get;  }
        public string UserId { get;  }
        public string Domain { get;  }
        public string Password { get;  }
        public string AuthenticationId { get;  }
        public string CallerId { get;  }
        public string Registrar { get;  }
        public TransportMode TransportMode { get;  }
    }
}
