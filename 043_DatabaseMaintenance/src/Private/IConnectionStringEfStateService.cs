namespace DatabaseMaintenance.Private
{
	/// <summary>
	/// Migration state read over its own connection string.
	/// </summary>
	internal interface IConnectionStringEfStateService : IEfStateService
	{
	}
}
