using System;
using System.Collections.Generic;
using System.Linq;
using FirebirdSql.Data.Services;

namespace DatabaseMaintenance.Private
{
	/// <summary>
	/// Collects the messages a Firebird service (validation, gbak) writes; gbak marks its errors
	/// with "gbak: ERROR:".
	/// </summary>
	internal class FirebirdOutput
	{
		private readonly List<string> results = new List<string>();

		public IEnumerable<string> Results => results;

		public IEnumerable<string> GbakErrors => results.Where(line => line.StartsWith("gbak: ERROR", StringComparison.OrdinalIgnoreCase));

		public void HandleOutput(object sender, ServiceOutputEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Message))
			{
				results.Add(e.Message);
			}
		}
	}
}
