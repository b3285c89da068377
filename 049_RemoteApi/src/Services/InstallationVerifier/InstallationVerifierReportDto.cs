/*
 * Holds a report document as raw bytes with its creation time. The array is kept by reference, so
 * a caller changing it afterwards changes the report too.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.InstallationVerifier
{
    [DataContract]
    public class InstallationVerifierReportDto
    {
        public InstallationVerifierReportDto(DateTime creationDate, byte[] document)
        {
            Document = document;
            CreationDate = creationDate;
        }

        [DataMember]
        public DateTime CreationDate { get; private set; }
        
        [DataMember]
        public byte[] Document { get; private set; }
    }
}
