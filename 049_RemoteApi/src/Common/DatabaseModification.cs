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
	}
}
