/*
 * Runs the database maintenance once and returns its result as the process exit code: 0 when it
 * succeeds or no database exists, 1 on any failure. It derives its folders from the common
 * application data folder and hooks both unhandled-exception events so that crashes are logged and
 * shown in a message box. It then activates logging into the maintainer data folder and blocks
 * until the maintenance finishes.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.Log4NetLogger;
using DatabaseMaintenance;
using DatabaseMaintenance.IO;
using System.IO;
using System.Windows.Forms;

namespace SetupDatabaseMaintenance
{
    public static class Program
    {
        /// <summary>
        /// Only the directory part of this path reaches the maintenance, which maintains every
        /// database it finds in that folder.
        /// </summary>
        internal static string DefaultDatabasePath => Path.Combine(AcsServerDataDirectory, "ACS.FDB");

        internal static string DatabaseMaintainerDataDirectory 
            => Path.Combine(TelvonexApplicationDataDirectory, "Northwind Database Maintainer");

        static string TelvonexApplicationDataDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Northwind Imaging");
        static string AcsServerDataDirectory => Path.Combine(TelvonexApplicationDataDirectory, "Northwind Camera Station Server");
        static string AcsDataDirectory => Path.Combine(TelvonexApplicationDataDirectory, "Northwind Camera Station");

        [STAThread]
        public static int Main()
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;
            Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", AcsDataDirectory)
                                        .Resolve(DatabaseMaintainerDataDirectory)
                                        .Activate();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // .Result blocks the STA thread until maintenance ends; a thrown exception arrives
            // wrapped in an AggregateException and reaches the unhandled-exception handlers.
            int result = DatabaseMaintenanceOperations.RunMaintenanceAsync(DefaultDatabasePath,
                                                                           DatabaseMaintainerDataDirectory
                                                                          ).Result;
            return result;
        }

        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) 
            => UnhandledException(e.Exception);

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
            => UnhandledException((Exception)e.ExceptionObject);

        static void UnhandledException(Exception exception)
        {
            Log.Fatal("Unhandled exception: {0}", exception);
            MessageBox.Show($"Unhandled exception: {exception}", null, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
    }
}
