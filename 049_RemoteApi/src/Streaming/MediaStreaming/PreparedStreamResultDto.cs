using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Holds information about the result of a Prepare Stream request.
    /// </summary>
	[DataContract]
	public class PreparedStreamResultDto : Dto
	{
        /// <summary>
        /// The three fields are serialized under their own names, so renaming one changes the wire
        /// contract.
        /// </summary>
        [DataMember]
        private PreparedStreamStatusDto status;

        [DataMember]
        private Guid[] connectionIds;

        [DataMember]
        private ModeDto mode;

        /// <summary>
        /// Initializes a new instance of the PreparedStreamResultDto class.
        /// </summary>
        public PreparedStreamResultDto()
            : this(PreparedStreamStatusDto.NoRequestSent, ModeDto.NotSet, null)
	    {
        }

        /// <summary>
        /// Initializes a new instance of the PreparedStreamResultDto class.
        /// </summary>
        /// <param name="status">Status of the request.</param>
        /// <param name="mode">Mode of the request.</param>
        public PreparedStreamResultDto(PreparedStreamStatusDto status, ModeDto mode)
            : this(status, mode, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PreparedStreamResultDto class.
        /// </summary>
        /// <param name="status">Status of the request.</param>
        /// <param name="mode">Mode of the request.</param>
        /// <param name="connectionIds">Ids of the media sessions replaced by the prepared stream.</param>
        public PreparedStreamResultDto(PreparedStreamStatusDto status, ModeDto mode, ReadOnlyCollection<Guid> connectionIds)
        {
            // The ids are copied into a new array, so later changes to the list behind the passed
            // collection do not reach this object. A null collection becomes an empty array.
            this.status = status;
            this.mode = mode;
            if (connectionIds != null)
            {
                this.connectionIds = new Guid[connectionIds.Count];
                connectionIds.CopyTo(this.connectionIds, 0);
            }
            else
            {
                this.connectionIds = new Guid[0];
            }
        }

	    /// <summary>
	    /// Gets the Status.
	    /// </summary>
	    public PreparedStreamStatusDto Status
	    {
	        get { return status; }
	    }

        /// <summary>
        /// Gets the ids of the connections replaced by the prepared stream.
        /// </summary>
        /// <value>
        /// Empty if this prepared stream did not replace any streams.
        /// </value>
        public ReadOnlyCollection<Guid> ConnectionIds
        {
            // Every call wraps the array in a new read-only view, so callers cannot modify the
            // stored ids.
            get { return new ReadOnlyCollection<Guid>(connectionIds); }
        }

        /// <summary>
        /// Gets the id of the prepared stream.
        /// </summary>
        public Guid StreamId
        {
            // Returns the first connection id, so at least one id must be present. With an empty
            // array, as the parameterless constructor gives, this throws IndexOutOfRangeException.
            get { return connectionIds[0]; }
        }

	    /// <summary>
	    /// Gets the Mode.
	    /// </summary>
	    public ModeDto Mode
	    {
	        get
	        {
	            return mode;
	        }
	    }
	}
}
