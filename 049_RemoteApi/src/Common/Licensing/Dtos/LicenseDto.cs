namespace WindowsClientApi.Common.Licensing.Dtos
{
	using System.Runtime.Serialization;

	[DataContract]
	public class LicenseDto : Dto
	{
		public LicenseDto(string licenseKey, ContentDto content)
		{
			LicenseKey = licenseKey;
			Content = content;
		}

		/// <summary>
		/// Get-only properties cannot be filled in by the data contract serializer when it reads.
		/// </summary>
		[DataMember]
		public string LicenseKey { get; }

		[DataMember]
		public ContentDto Content { get; }
	
		// A licence the licence server has blocked (it still shows in the list).
		[DataMember]
		public bool IsBlocked { get; set; }
	}
}
