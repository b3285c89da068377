/*
 * Groups the child job results of a root job.
 */
namespace WindowsClientApi.Common.LongRunning
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract]
	public class RootJobResultDto : Dto
	{
		public RootJobResultDto(IList<ChildJobResultDto> childJobResults)
		{
			// Rejects null here; an empty list is accepted and kept by reference.
			if (childJobResults == null)
			{
				throw new ArgumentNullException("childJobResults");
			}

			this.ChildJobResults = childJobResults;
		}

		[DataMember]
		public IList<ChildJobResultDto> ChildJobResults { get; private set; }
	}
}
