/*
 * Carries the outcome of one log-on attempt as an immutable object: the server identity, result
 * code, address and ports, connection type, failed attempts, name, error text, certificate
 * details, client switch target and inventory id. Every value comes in through the constructor,
 * which checks one rule before storing anything: a CertificateFirstTrust result must come with
 * certificate validation details.
 */
namespace Client.Application.LogOn
{
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.ClientCommunication.Servers;
    using Client.Application.LogOn.Private;
    using Client.Application.LogOn.Private.ClientSwitch;
    using WindowsClientApi.Common.Remoting;

    public class LogOnResult
    {
        public LogOnResult(
            ServerId serverId,
            LogOnResultCode resultCode,
            string address,
            int? port,
            int chosenPort,
            CommunicationType communicationType,
            IReadOnlyList<int> failedConnectionAttempts,
            string name,
            string errorDetails,
            CertificateValidationDetails certificateValidationDetails,
            ClientSwitchTarget clientSwitchTarget,
            InventoryId? inventoryId = default(InventoryId?),
            bool isRemoteAccessV2Server = false)
        {
            // Any result code other than CertificateFirstTrust passes with null details, while
            // CertificateFirstTrust with null details fails this check before any property is set.
            Parameter.Requires(
                this.HasCertificateValidationDetailsWhenNeeded(resultCode, certificateValidationDetails),
                "When logging in resulted in a certificate error CertificateValidationDetails must be present.");
            this.ServerId = serverId;
            this.ResultCode = resultCode;
            this.Address = address;
            this.Port = port;
            this.ChosenPort = chosenPort;
            this.CommunicationType = communicationType;
            // The list reference is stored as given, and no copy is made here.
            this.FailedConnectionAttempts = failedConnectionAttempts;
            this.Name = name;
            this.ErrorDetails = errorDetails;
            this.CertificateValidationDetails = certificateValidationDetails;
            this.ClientSwitchTarget = clientSwitchTarget;
            // A missing inventory id becomes InventoryId.Empty, so callers can test IsEmpty
            // instead of checking for null.
            this.InventoryId = inventoryId ?? InventoryId.Empty;
            this.IsRemoteAccessV2Server = isRemoteAccessV2Server;
        }

        public ServerId ServerId { get; }
        public LogOnResultCode ResultCode { get; }
        public string Address { get; }
        public int? Port { get; }
        public int ChosenPort { get; }
        public CommunicationType CommunicationType { get; }
        public IReadOnlyList<int> FailedConnectionAttempts { get; }
        public string Name { get; }
        public string ErrorDetails { get; }
        public int? HttpPort { get; }
        public CertificateValidationDetails CertificateValidationDetails { get; }
        public ClientSwitchTarget ClientSwitchTarget { get; }
        public InventoryId InventoryId { get; }
        public bool IsRemoteAccessV2Server { get; }

        private bool HasCertificateValidationDetailsWhenNeeded(LogOnResultCode resultCode, CertificateValidationDetails certificateValidationDetails)
        {
            // Any code other than CertificateFirstTrust gives true even with null details, and
            // CertificateFirstTrust with null details gives false.
            return resultCode != LogOnResultCode.CertificateFirstTrust || certificateValidationDetails != null;
        }
    }
}
