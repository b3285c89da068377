namespace DatabaseMaintenance
{
	/// <summary>
	/// One progress report: the step and what it tells (file name, message, counts).
	/// </summary>
	public class MaintenanceProgress
	{
		public MaintenanceProgress(MaintenanceProgressStep step, params object[] output)
		{
			Step = step;
			Output = output;
		}

		public MaintenanceProgressStep Step { get; }

		public object[] Output { get; }
	}
}
