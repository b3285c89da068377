namespace Client.Application.Tasks.Private
{
	/// <summary>
	/// The result from a specific task.
	/// </summary>
	public enum TaskMainResult
	{
		// the order here is important for when choosing worst result shown in GUI
		AllSuccessful,
		AllFailed,
		Canceled,
		/// <summary>
		/// Values follow declaration order, 0 to 3. Inserting a member earlier renumbers them.
		/// </summary>
		SomeSuccessful
	}
}
