/*
 * Carries a success flag and a nullable Latest time, both publicly settable, and is built through
 * a parameterless constructor.
 */
namespace WindowsClientApi.Common.Licensing.SystemDescription
{
	using System;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;
	using WindowsClientApi.Common;

	[DataContract]
	public class LastSystemDescriptionResultDto : Dto
	{
		[DataMember]
		public DateTime? Latest { get; set; }

		[DataMember]
		public bool Success { get; set; }
	
		public LastSystemDescriptionResultDto()
		{ }
	}
}
