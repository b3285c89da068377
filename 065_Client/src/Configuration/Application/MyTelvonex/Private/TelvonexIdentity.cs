/*
 * Runs the user-facing Telvonex identity operations against a given owner window: checking
 * credentials, storing them on a server, asking whether a server has an identity, and editing the
 * stored one. Validate drives an async verifier through the task progress service. Set,
 * HasIdentity and GetUserName each run a server task, created by the server's
 * SystemSettingsService, inside a modal ProgressDialog. Those three share one outcome rule: a
 * dialog result of true is success, a failure that was not cancelled is logged and shown in an
 * error box, and a cancel returns quietly. Edit chains GetUserName, the account dialog and Set.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Net;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Modules.Progress;
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Configuration.Application.MyTelvonex.Private
{
    public class TelvonexIdentity : ITelvonexIdentity
    {
        readonly IServiceBaseProvider serviceBaseProvider;
        readonly IServerInformationService serverInformationService;
        readonly ITelvonexIdentityVerifier telvonexIdentityVerifier;
        readonly ITaskProgressService taskProgressService;
        readonly IViewService viewService;

        public TelvonexIdentity(IServiceBaseProvider serviceBaseProvider, IServerInformationService serverInformationService, ITelvonexIdentityVerifier telvonexIdentityVerifier, ITaskProgressService taskProgressService, IViewService viewService)
        {
            this.serviceBaseProvider = serviceBaseProvider;
            this.serverInformationService = serverInformationService;
            this.telvonexIdentityVerifier = telvonexIdentityVerifier;
            this.taskProgressService = taskProgressService;
            this.viewService = viewService;
        }

        public bool Validate(Window owner, string userName, string password)
        {
            Parameter.RequiresNotNull(owner);

            Log.Debug("Starting");

            // The same token source is given to the verifier and to the progress service, so
            // cancelling from the progress UI cancels the check. It is disposed when Validate
            // returns.
            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                var telvonexIdentityTask = telvonexIdentityVerifier.CheckTelvonexIdentityAsync(userName, password, cancellationTokenSource.Token);
                var options = new TaskProgressOptions(Resources.MyTelvonex_Title, Resources.MyTelvonex_Set);
                var progressFaker = new UncertainProgressFaker();
                taskProgressService.ShowProgress(owner, telvonexIdentityTask, options, progressFaker, cancellationTokenSource);

                // A cancelled check returns false without showing any message box.
                if (telvonexIdentityTask.IsCanceled)
                {
                    return false;
                }

                switch (telvonexIdentityTask.Result)
                {
                    case TelvonexIdentityResult.Valid:
                        Log.Debug("Successful");
                        return true;
                    case TelvonexIdentityResult.Invalid:
                        Log.Debug("Credentials error");
                        viewService.ShowMessageBox(owner, Resources.MyTelvonex_CredentialsError, Resources.MyTelvonex_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    // No contact with the verifier is not treated as a failure outright. The user
                    // is asked, and answering Yes accepts the credentials without verification.
                    case TelvonexIdentityResult.NoContact:
                        Log.Debug("No contact");
                        // Regex.Unescape turns escape sequences stored in the resource text into
                        // the characters they stand for before the text is shown.
                        var result = viewService.ShowMessageBox(owner, Regex.Unescape(Resources.MyTelvonex_NoContact), Resources.MyTelvonex_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        return result == MessageBoxResult.Yes;
                    default:
                        // Any other result value is treated as a programming error and raised as
                        // an exception.
                        throw Asserter.FailException("Unknown result: {0}", telvonexIdentityTask.Result);
                }
            }
        }

        public bool Set(Window owner, ServerId serverId, string userName, string password)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            Log.Debug("Starting SetTelvonexIdentity");
            using (ProgressDialog progressDialog = new ProgressDialog())
            {
                progressDialog.Title = Resources.MyTelvonex_Title;
                progressDialog.Description = Resources.MyTelvonex_Set;
                progressDialog.Owner = owner;

                var systemSettingsService = serviceBaseProvider.GetService<SystemSettingsService>(serverId);
                progressDialog.AsyncTask = systemSettingsService.CreateSetTelvonexIdentityTask(new WindowsClientApi.Common.SystemSettings.TelvonexIdentityDto(userName, password));

                // True means the task completed successfully. Otherwise AsyncTaskCompleted
                // separates a cancel, which stays silent, from a failure, which is logged with its
                // error and reported to the user; both return false.
                if (progressDialog.ShowDialog() == true)
                {
                    Log.Debug("SetTelvonexIdentity successful");
                    return true;
                }
                else if (progressDialog.AsyncTaskCompleted.Cancelled == false)
                {
                    Log.Warn("Task error: {0}", progressDialog.AsyncTaskCompleted.Error);
                    viewService.ShowMessageBox(owner, Resources.MyTelvonex_Failed_Set, Resources.MyTelvonex_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }

                return false;
            }
        }

        public bool HasIdentity(Window owner, ServerId serverId)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            Log.Debug("Starting HasTelvonexIdentity");

            using (ProgressDialog progressDialog = new ProgressDialog())
            {
                var systemSettingsService = serviceBaseProvider.GetService<SystemSettingsService>(serverId);
                var hasTelvonexIdentityTask = systemSettingsService.CreateHasTelvonexIdentityTask();

                progressDialog.Title = Resources.CameraManagement_HasTelvonexIdentity_Title;
                progressDialog.Description = Resources.CameraManagement_HasTelvonexIdentity;
                progressDialog.Owner = owner;
                progressDialog.AsyncTask = hasTelvonexIdentityTask;

                if (progressDialog.ShowDialog() == true)
                {
                    Log.Debug("HasTelvonexIdentity successful");
                    // The flag comes from the task object created above. A false return can mean
                    // no identity, a failed query or a cancelled query, and callers cannot tell
                    // these apart.
                    return hasTelvonexIdentityTask.HasTelvonexIdentity;
                }
                else if (progressDialog.AsyncTaskCompleted.Cancelled == false)
                {
                    Log.Warn("Task error: {0}", progressDialog.AsyncTaskCompleted.Error);
                    viewService.ShowMessageBox(owner, Resources.CameraManagement_HasTelvonexIdentity_Failed, Resources.CameraManagement_HasTelvonexIdentity_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }

                return false;
            }
        }

        public bool Edit(Window owner, ServerId serverId)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            // A null result means fetching the current user failed or was cancelled. The edit then
            // ends with false without opening the account dialog.
            var identity = GetUserName(owner, serverId);
            if (identity != null)
            {
                // The dialog starts with the stored user name as both the editable value and the
                // original, plus the server's name for display.
                var telvonexIdentityDialog = new MyTelvonexAccountDialog
                {
                    Owner = owner,
                    UserName = identity.UserName,
                    OriginalUserName = identity.UserName,
                    HasPassword = identity.HasPassword,
                    ServerName = serverInformationService.TryGetServerInformation(serverId).Name
                };

                // Set runs only when the dialog is confirmed and its HasPassword is false
                // afterwards. If HasPassword is still true, nothing is stored and Edit returns
                // false.
                if (telvonexIdentityDialog.ShowDialog() == true && telvonexIdentityDialog.HasPassword == false)
                {
                    return Set(owner, serverId, telvonexIdentityDialog.UserName, telvonexIdentityDialog.Password);
                }
            }

            return false;
        }

        UserNameHasPassword GetUserName(Window owner, ServerId serverId)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            Log.Debug("Starting GetTelvonexIdentity");
            using (ProgressDialog progressDialog = new ProgressDialog())
            {
                progressDialog.Title = Resources.MyTelvonex_Title;
                progressDialog.Description = Resources.MyTelvonex_Get;
                progressDialog.Owner = owner;

                var systemSettingsService = serviceBaseProvider.GetService<SystemSettingsService>(serverId);
                var getTelvonexUserTask = systemSettingsService.CreateGetTelvonexUserTask();

                progressDialog.AsyncTask = getTelvonexUserTask;

                if (progressDialog.ShowDialog() == true)
                {
                    Log.Debug("GetTelvonexUser successful");
                    // A successful read with no stored user yields an empty user name and
                    // HasPassword false, so the account dialog opens with nothing filled in.
                    var result = new UserNameHasPassword
                    {
                        UserName = getTelvonexUserTask.TelvonexUser != null ? getTelvonexUserTask.TelvonexUser.UserName : string.Empty,
                        HasPassword = getTelvonexUserTask.TelvonexUser != null ? getTelvonexUserTask.TelvonexUser.HasPassword : false,
                    };
                    return result;
                }
                else if (progressDialog.AsyncTaskCompleted.Cancelled == false)
                {
                    Log.Warn("Task error: {0}", progressDialog.AsyncTaskCompleted.Error);
                    viewService.ShowMessageBox(owner, Resources.MyTelvonex_Failed_Get, Resources.MyTelvonex_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }

                // Null tells Edit that the read failed or was cancelled; a successful read never
                // returns null.
                return null;
            }
        }

        /// <summary>
        /// Private carrier for the two values that GetUserName passes to Edit.
        /// </summary>
        class UserNameHasPassword
        {
            public string UserName { get; set; }
            public bool HasPassword { get; set; }
        }
    }
}
