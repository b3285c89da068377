/*
 * Defines the assembly names as compile-time string constants, so code can refer to each assembly
 * by a checked identifier rather than a literal.
 */
namespace AdmConfig
{
	public static class AssemblyNames
	{
		#region Fields

		public const string AdmAdmin = "AdmAdmin";
		public const string AdmAdminConsole = "AdmAdminConsole";
		public const string AdmClient = "AdmClient";
		public const string AdmConfig = "AdmConfig";
		public const string AdmService = "AdmService";
		public const string AdmSystemReport = "AdmSystemReport";

		#endregion Fields
	}
}
