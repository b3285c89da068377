namespace DatabaseMaintenance.Private
{
	/// <summary>
	/// Migration state read inside an open transaction.
	/// </summary>
	internal interface IFbTransactionEfStateService : IEfStateService
	{
	}
}
