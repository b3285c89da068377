/*
 * Carries an alarm procedure's file name; the private field is the data member, so renaming it
 * changes the serialized name.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.AlarmHandling
{
    [DataContract]
    public class AlarmProcedureDto : DBDto
    {
        [DataMember] private string fileName;

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public AlarmProcedureDto(int? id, int? version) : base(id, version)
        {
        }
    }
}
