namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
	/// Used when navigating from Special Feature Search view to to a regular one. 
    /// This service is supposed to set up the date picker/clock in a special way, 
	/// to make it seem as if the view state before the Special Feature Search view was a regular one. 
    /// </summary>
    public interface ISmartSearchCommandWrapper
    {
        /// <summary>
        /// Sets the view state clock to the current time.
        /// </summary>
        void SetViewStateCurrentTime();
    }
}
