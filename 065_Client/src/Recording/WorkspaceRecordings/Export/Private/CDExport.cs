namespace Client.Recording.WorkspaceRecordings.Export.Private
{
	using System;
	using System.Runtime.InteropServices;
	using System.Text;

	using Telvonex.Core.Logging;

	/// <summary>
	/// Contains helper methods for plugin export to cd
	/// </summary>
	public static class CDExport
	{
		#region Static Fields

		/// <summary>
		/// The class id is resolved at runtime. A null type means the shell cannot burn, and the
		/// two members below handle that case differently.
		/// </summary>
		private static readonly Guid ShellCdBurnStr = new Guid("FBEB8A05-BEEE-4442-804e-409d6c4515e9");

		/// <summary>
		/// This is the shell folder id of the staging area whose files the burner writes.
		/// </summary>
		private const int CsidlCdburnArea = 59;

		private static ICDBurn burner;
		#endregion Static Fields

		#region Public Properties

		/// <summary>
		/// Returns the fysical path to the burn staging area
		/// </summary>
		/// <returns>
		/// This method returns empty string if the path could not be found
		/// </returns>
		public static string BurnStagingAreaFolder
		{
			// Returns an empty string, never null, when the shell call reports a non-zero code.
			// Callers should test for empty.
			get
			{
				Log.Info("ControlEvent - Getting staging area for files to burn");
				// 1024 characters is enough room for the path the shell writes into this buffer.
				var path = new StringBuilder(1024);
				var code = NativeMethods.SHGetFolderPath(IntPtr.Zero, CsidlCdburnArea, IntPtr.Zero, 0, path);
				if (code != 0)
					return string.Empty;

				return path.ToString();
			}
		}

		/// <summary>
		/// Check for a recordable drive
		/// </summary>
		public static bool HasRecordableDrivePresent
		{
			// This creates a fresh burner instance on every read and releases it before returning.
			get
			{
				Log.Info("ControlEvent - Checking for recordable drive");
				Type type = Type.GetTypeFromCLSID(ShellCdBurnStr);
				if (type == null)
				{
					return false;
				}

				try
				{
					// The "as" cast yields null, with no exception, if the object does not expose
					// ICDBurn. The null check below covers both that and a COM failure.
					CDExport.burner = Activator.CreateInstance(type) as ICDBurn;
				}
				catch (COMException ex)
				{
					Log.Error("Failed to create burner instance: {0}", ex);
				}

				if (CDExport.burner == null)
				{
					Log.Error("No existing burner found");
					return false;
				}

				var result = 0;
				CDExport.burner.HasRecordableDrive(ref result);
				Marshal.FinalReleaseComObject(burner);
				// A non-zero result from the shell means a recordable drive exists.
				var recordableDrivePresent = Convert.ToBoolean(result);
				Log.Info("System burner present: {0}", recordableDrivePresent);

				return recordableDrivePresent;
			}
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Exports using COM and Windows API's to the cd writer.
		/// </summary>
		/// <param name="windowHandle">The window handle which should own the modal window.</param>
		public static void Export(IntPtr windowHandle)
		{
			Log.Info("ControlEvent - Starting a new cd export");
			Type type = Type.GetTypeFromCLSID(ShellCdBurnStr);
			if (type == null)
			{
				throw new NotSupportedException("The current operating system is not supported.");
			}

			try
			{
				CDExport.burner = Activator.CreateInstance(type) as ICDBurn;
			}
			catch (COMException ex)
			{
				Log.Error("Failed to create burner instance: {0}", ex);
			}

			if (CDExport.burner == null)
			{
				Log.Error("Burner could not be created");
				return;
			}

			// The burn dialog is modal and owned by windowHandle.
			CDExport.burner.Burn(windowHandle);
			Marshal.FinalReleaseComObject(burner);
		}

		#endregion Public Methods
	}
}
