/*
 * Keeps a fixed list of two Firebird client library paths, each paired with a server version, and
 * looks entries up by version. Every lookup uses Single, so a version that matches no entry, or
 * more than one, throws InvalidOperationException. The latest installation is found by taking the
 * highest Version and then looking it up.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace DatabaseMaintenance.Private
{
	internal static class FirebirdServerInstallations
	{
		private static readonly FirebirdServerInstallation FirebirdTwo = new("Firebird2_x64\\fbembed.dll", new(2, 5));

		private static readonly FirebirdServerInstallation FirebirdThree = new("Firebird3_x64\\fbclient.dll", new(3, 0));

		private static readonly Collection<FirebirdServerInstallation> Installations =
		[
			FirebirdTwo,
			FirebirdThree,
		];

		/// <summary>
		/// A new read-only wrapper is built on each access, so callers can read the shared list but
		/// cannot change it.
		/// </summary>
		public static ReadOnlyCollection<FirebirdServerInstallation> AllInstallations => new(Installations);

		public static FirebirdServerInstallation GetLatestFirebirdServerInstallation()
		{
			// With entries 2.5 and 3.0, Max yields 3.0 and the Firebird3 entry is returned.
			var latestVersion = Installations.Select(f => f.Version).Max();
			return Installations.Single(f => f.Version.Equals(latestVersion));
		}

		/// <summary>
		/// Version.Equals compares every component, so new Version(3, 0) matches but new Version(3,
		/// 0, 0) does not, because its Build is 0 rather than -1.
		/// </summary>
		public static FirebirdServerInstallation GetFirebirdServerInstallation(System.Version version) => Installations.Single(f => f.Version.Equals(version));

		public static FirebirdServerInstallation GetFirebirdServerTwoInstallation() => Installations.Single(f => f.Version.Equals(new System.Version(2, 5)));

		public static FirebirdServerInstallation GetFirebirdServerThreeInstallation() => Installations.Single(f => f.Version.Equals(new System.Version(3, 0)));

		internal class FirebirdServerInstallation
		{
			internal FirebirdServerInstallation(string clientLibraryPath, System.Version version)
			{
				ClientLibraryPath = clientLibraryPath ?? throw new System.ArgumentNullException(nameof(clientLibraryPath));
				Version = version ?? throw new System.ArgumentNullException(nameof(version));
			}

			public string ClientLibraryPath { get; }

			public System.Version Version { get; }
		}
	}
}
