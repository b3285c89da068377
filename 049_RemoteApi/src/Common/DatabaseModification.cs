namespace WindowsClientApi.Common
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Members carry no explicit values, so reordering them changes their numbers.
	/// </summary>
	[DataContract]
	public enum DatabaseModification
	{
		[EnumMember]
		Created,

		[EnumMember]
		Deleted,

		[EnumMember]
		Updated,

		// Named by the client's callers (the other generation of this enum):
		[EnumMember]
		Create,

		[EnumMember]
		Delete,

		[EnumMember]
		Insert,

		[EnumMember]
		Update,
	}
}
