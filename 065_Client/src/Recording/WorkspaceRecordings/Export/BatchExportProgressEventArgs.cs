namespace Client.Recording.WorkspaceRecordings.Export
{
  using System;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// Contains event args for the batch export progress changed event.
  /// </summary>
  [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Class strongly coupled with AsfBatchExport.")]
  public class BatchExportProgressEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="BatchExportProgressEventArgs"/> class.
    /// </summary>
    /// <param name="percentageDone">The percentage of exporting that is done.</param>
    public BatchExportProgressEventArgs(int percentageDone)
    {
      // The value is stored as given with no range check.
      this.PercentageDone = percentageDone;
    }

    /// <summary>
    /// Gets the percentage of exporting that is done.
    /// </summary>
    public int PercentageDone { get; private set; }
  }
}
