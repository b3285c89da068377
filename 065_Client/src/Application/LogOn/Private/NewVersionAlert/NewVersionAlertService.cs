/*
 * Decides whether to announce a newer release by comparing three versions: the one published on
 * the web, the one the user chose to skip, and the running one. NewInstanceAsync gathers all
 * three, since the constructor is private and the properties are set only there. Failed fetches or
 * reads are logged and become versions that are not comparable, which ShouldDisplayDialog treats
 * as no alert or as no skip. The skip choice is kept as text in a file in the user's local
 * settings folder and is rewritten by UpdateLatestAlertedVersionToSkipAsync.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CA.Core.Environments;

namespace Client.Application.LogOn.Private.NewVersionAlert
{
    internal class NewVersionAlertService
    {
        private const int HttpRequestTimeoutMilliseconds = 2000;
        private const int FileAccessTimeoutMilliseconds = 2000;
        private const string FileNameLatestAlertedVersionToSkip = "alert_version_to_skip.txt";

        private NewVersionAlertService()
        {
        }

        /// <summary>
        /// The web fetch and the file read run one after another, each with its own 2000 ms token;
        /// the running version comes from the file version.
        /// </summary>
        public static async Task<NewVersionAlertService> NewInstanceAsync()
        {
            return new NewVersionAlertService
            {
                LatestVersionAtTelvonexWeb = await GetLatestVersionAtTelvonexWebAsync(),
                LatestAlertedVersionToSkip = await GetLatestAlertedVersionToSkipAsync(),
                CurrentVersion = GetCurrentVersion(),
            };
        }

        public Version LatestVersionAtTelvonexWeb { get; private set; }

        public Version LatestAlertedVersionToSkip { get; private set; }

        public Version CurrentVersion { get; private set; }

        /// <summary>
        /// Path of the skip file: the user's local settings folder joined with the fixed file name.
        /// </summary>
        private static string FileName => TelvonexEnvironment.CurrentWinUserLocalSettingsFolderPath + "\\" + FileNameLatestAlertedVersionToSkip;

        public bool ShouldDisplayDialog()
        {
            // Each > is reached only after both sides are checked comparable, because the operator
            // throws otherwise. Example: web 3.1.0, running 3.0.5 and a skip file holding 3.1.0
            // give available true but not-skipped false, so no dialog; a web 3.2.0 would show it.
            bool isNewReleaseAvailable = this.LatestVersionAtTelvonexWeb.IsComparable && this.CurrentVersion.IsComparable && this.LatestVersionAtTelvonexWeb > this.CurrentVersion;
            // A missing or unreadable skip file counts as not skipped.
            bool isNewReleaseNotSkipped = this.LatestVersionAtTelvonexWeb.IsComparable && (!this.LatestAlertedVersionToSkip.IsComparable || this.LatestVersionAtTelvonexWeb > this.LatestAlertedVersionToSkip);

            return isNewReleaseAvailable && isNewReleaseNotSkipped;
        }

        /// <summary>
        /// True stores the current web version as skipped; false overwrites the file with no
        /// version text.
        /// </summary>
        public async Task UpdateLatestAlertedVersionToSkipAsync(bool skipAlert)
        {
            await SetLatestAlertedVersionToSkipAsync(skipAlert ? this.LatestVersionAtTelvonexWeb : null);
        }

        private static async Task<Version> GetLatestVersionAtTelvonexWebAsync()
        {
            string latestVersionAtAxixWeb = null;

            // The token cancels the request after 2000 ms; that timeout arrives as
            // TaskCanceledException and, like a request failure, only leaves the string null.
            using (var cancellationTokenSource = new CancellationTokenSource(HttpRequestTimeoutMilliseconds))
            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    HttpResponseMessage response = await httpClient.GetAsync(new Uri(UrlLinks.LatestVersionAtTelvonexWebUrl), cancellationTokenSource.Token);
                    latestVersionAtAxixWeb = (await response.Content.ReadAsStringAsync()).Trim();
                }
                catch (TaskCanceledException e)
                {
                    Log.Debug($"Could not fetch version from pub API, task canceled: {e.Message}");
                }
                catch (HttpRequestException e)
                {
                    Log.Debug($"Could not fetch version from pub API, request failure: {e.Message}");
                }
                catch (ArgumentNullException e)
                {
                    Log.Warn($"Could not fetch version from pub API, argument null: {e.Message}");
                }
            }

            // A null string after any caught failure yields a version that is not comparable, so
            // no dialog is offered.
            return new Version(latestVersionAtAxixWeb);
        }

        private static async Task<Version> GetLatestAlertedVersionToSkipAsync()
        {
            string fileContentAsString = null;

            // With no file, the string stays null and the skip version is not comparable.
            if (File.Exists(FileName))
            {
                using (var cancellationTokenSource = new CancellationTokenSource(FileAccessTimeoutMilliseconds))
                {
                    try
                    {
                        using (FileStream stream = File.Open(FileName, FileMode.Open))
                        {
                            // The buffer is sized from the file length, and the content is decoded
                            // as UTF-8 text.
                            byte[] fileData = new byte[stream.Length];
                            await stream.ReadAsync(fileData, 0, fileData.Length, cancellationTokenSource.Token);
                            fileContentAsString = Encoding.UTF8.GetString(fileData);
                            fileContentAsString = fileContentAsString.Trim();
                        }
                    }
                    catch (ArgumentException e)
                    {
                        Log.Warn($"Invalid file path: {e.Message}");
                    }
                    catch (PathTooLongException e)
                    {
                        Log.Warn($"Too long file path: {e.Message}");
                    }
                    catch (DirectoryNotFoundException e)
                    {
                        Log.Warn($"Invalid file path: {e.Message}");
                    }
                    catch (IOException e)
                    {
                        Log.Warn($"File opening error: {e.Message}");
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        Log.Warn($"File permission error: {e.Message}");
                    }
                    catch (TaskCanceledException e)
                    {
                        Log.Warn($"File read timed out: {e.Message}");
                    }
                }
            }

            return new Version(fileContentAsString);
        }

        /// <summary>
        /// FileMode.Create makes the file or truncates an existing one, so each write replaces the
        /// previous skip version; the listed errors are logged rather than thrown.
        /// </summary>
        private static async Task SetLatestAlertedVersionToSkipAsync(Version alertVersion)
        {
            using (var cancellationTokenSource = new CancellationTokenSource(FileAccessTimeoutMilliseconds))
            {
                try
                {
                    using (FileStream stream = File.Open(FileName, FileMode.Create))
                    {
                        var textWithPossibleVersionNumberAsBytes = Encoding.UTF8.GetBytes(alertVersion?.ToString() ?? "");
                        await stream.WriteAsync(textWithPossibleVersionNumberAsBytes, 0, textWithPossibleVersionNumberAsBytes.Length, cancellationTokenSource.Token);
                    }
                }
                catch (ArgumentException e)
                {
                    Log.Warn($"Invalid file path: {e.Message}");
                }
                catch (PathTooLongException e)
                {
                    Log.Warn($"Too long file path: {e.Message}");
                }
                catch (DirectoryNotFoundException e)
                {
                    Log.Warn($"Invalid file path: {e.Message}");
                }
                catch (IOException e)
                {
                    Log.Warn($"File opening error: {e.Message}");
                }
                catch (UnauthorizedAccessException e)
                {
                    Log.Warn($"File permission error: {e.Message}");
                }
                catch (TaskCanceledException e)
                {
                    Log.Warn($"File write timed out: {e.Message}");
                }
            }
        }

        private static Version GetCurrentVersion()
        {
            // The running build's file version, parsed like the other two.
            return new Version(TelvonexEnvironment.FileVersion);
        }
    }
}
