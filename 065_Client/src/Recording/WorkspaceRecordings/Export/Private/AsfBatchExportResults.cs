namespace Client.Recording.WorkspaceRecordings.Export.Private
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Contains the result of an ASF batch export.
	/// </summary>
	public class AsfBatchExportResults
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AsfBatchExportResults" /> class.
		/// </summary>
		/// <param name="allExported">if set to <c>true</c> [all exported].</param>
		/// <param name="exportResult">The export result.</param>
		/// <param name="conversionResultDigitalSignature">A dictionary containing the results of the digital signature verification.</param>
		/// <param name="intervals">The intervals which exports were made from.</param>
		public AsfBatchExportResults(
			bool allExported, 
			ExportResult exportResult, 
			Dictionary<AsfExportRequest, bool> conversionResultDigitalSignature, 
			Collection<ExportInterval> intervals = null)
		{
			// The signature dictionary is stored by reference, so later changes to it by the
			// caller show through this property.
			this.AllExported = allExported;
			this.ExportResult = exportResult;
			this.ConversionResultDigitalSignature = conversionResultDigitalSignature;
			// Intervals is null when the caller omits it, so readers must handle a missing
			// collection as well as an empty one.
			this.Intervals = intervals;
		}

		/// <summary>
		/// A dictionary containing the results of the digital signature verification.
		/// </summary>
		public Dictionary<AsfExportRequest, bool> ConversionResultDigitalSignature { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [all exported].
		/// </summary>
		/// <value><c>true</c> if [all exported]; otherwise, <c>false</c>.</value>
		public bool AllExported { get; }

		/// <summary>
		/// Gets the export result.
		/// </summary>
		/// <value>The export result.</value>
		public ExportResult ExportResult { get; }

		/// <summary>
		/// Gets the intervals which exports were made from.
		/// </summary>
		/// <value>The intervals.</value>
		public Collection<ExportInterval> Intervals { get; }
	}
}
