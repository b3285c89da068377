/*
 * Carries a Guid and a file name for an alarm procedure configuration; id and version go straight
 * to the DBDto base.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.AlarmHandling
{
    [DataContract]
    public class AlarmProcedureConfigurationDto : DBDto
    {
        [DataMember] public Guid DataGuid { get; set; }
        [DataMember] public string FileName { get; set; }

        public AlarmProcedureConfigurationDto(int? id, int? version) : base(id, version)
        {
        }
    }
}
