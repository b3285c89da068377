namespace Client.Recordings.Export.Private
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;
	using Telvonex.ClientCommunication.Servers;
	using Data;

	/// <summary>
	/// Logic for exporting video recording(s) on the server.
	/// </summary>
	internal interface IExportClientJob : IDisposable
	{
        /// <summary>
        /// Initialize parameters from GUI.
        /// </summary>
        void Initialize(
            ServerId serverId,
            IReadOnlyList<ExportRequestModel> recordings,
            String signature,
            String zipPassword);

		/// <summary>
		/// Start export on the server.
		/// </summary>
		/// <param name="ct">Cancellation token.</param>
		Task StartExportAsync(CancellationToken ct);

		/// <summary>
		/// Asynchronously performs recording exports on the server-side.
		/// </summary>
		Task ExportAsync(CancellationToken ct);
	}
}
