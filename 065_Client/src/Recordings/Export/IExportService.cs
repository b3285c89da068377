namespace Client.Recordings.Export
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;
	using Telvonex.ClientCommunication.Servers;
	using Telvonex.UI.Mvvm;
	using Data;

	/// <summary>
	/// One ExportAsync call applies a single digital signature and password to all requests.
	/// ExportJobStarted carries plain EventArgs, without job details.
	/// </summary>
	public interface IExportService
	{
        /// <summary>
        /// Raised when an export process is started.
        /// </summary>
        event EventHandler ExportJobStarted;

		/// <summary>
		/// Exports the requested recordings.
		/// </summary>
		Task ExportAsync(
            IReadOnlyList<ExportRequestModel> toExport,
		    string digitalSignature,
		    string password,
		    CancellationToken ct);
	}
}
