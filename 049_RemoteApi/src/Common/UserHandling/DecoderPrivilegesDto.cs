namespace WindowsClientApi.Common.UserHandling
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A role's access to one decoder.
    /// </summary>
    [DataContract]
    public class DecoderPrivilegesDto : Dto
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ChangeAwareDto<bool?> Access { get; set; }

        public bool AnyChanges => Access.ValueChanged;
    }
}
