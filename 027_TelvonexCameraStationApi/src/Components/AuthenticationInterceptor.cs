/*
 * Wraps each intercepted facade call in a per-call session. Before the call it builds a session
 * from the WCF security context, registers it when the user holds any permission, and writes a
 * logon audit. After the call, even on failure, it removes that session and writes a logoff audit.
 * LogOff does not receive the session from LogOn; it finds it again through
 * remotingService.CurrentPrincipalSession. Exceptions are logged as warnings and rethrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Telvonex.Core.Logging;
using CA.Core.DynamicProxy;

using Server.Common.Remoting;
using Server.Common.UserHandling;

using WindowsClientApi.Common.LogHandling.Dtos;

namespace Telvonex.CameraStationApi.Components
{
	/// <summary>
	/// WebServiceFacadeの呼び出し前後にこのクラスのメソッドが呼ばれ、
	/// ログイン、ログオフ処理が行われるようにする
	/// </summary>
	/// <remarks>
	/// https://dynamicproxy.codeplex.com/wikipage?title=Sample%20%23%204%20-%20Fully%20Transparent%20Class%20Interception
	/// </remarks>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "code generation.")]
	public class AuthenticationInterceptor : IAuthenticationInterceptor
	{
		/// <summary>
		/// Holds the call's session: LogOn adds it and LogOff reads and removes it.
		/// </summary>
		private readonly IRemotingService remotingService;
		private readonly IAcsUserService userService;
		private readonly Server.Common.LogHandling.AnyRole.ILoggerService loggerService;

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthenticationInterceptor"/> class.
		/// </summary>
		public AuthenticationInterceptor(IRemotingService remotingService, IAcsUserService userService, Server.Common.LogHandling.AnyRole.ILoggerService loggerService)
		{
			this.remotingService = remotingService;
			this.userService = userService;
			this.loggerService = loggerService;
		}

		/// <summary>
		/// invocationの前にログイン、後にログオフをする。
		/// ただしIDisposableメソッドは除外
		/// </summary>
		/// <param name="invocation"></param>
		public void Intercept(IInvocation invocation)
		{
			try
			{
				Log.Debug("Calling {0}.{1}", invocation.TargetType, invocation.TargetMethod.Name);

				// WebServiceFacade, IDisposable は、ログインとログアウトの対象外。
				if (typeof(WebServiceFacade).GetMethod(invocation.TargetMethod.Name) != null ||
					typeof(IDisposable).GetMethod(invocation.TargetMethod.Name) != null)
				{
					invocation.Proceed();
					return;
				}

				RemoteSessionInfo remoteSession;

				try
				{
					// A missing remote session is signalled by UnauthorizedAccessException and
					// becomes null, and that null is still passed to both audit calls.
					remoteSession = remotingService.GetCurrentSessionInfoOrThrow();
				}
				catch (UnauthorizedAccessException)
				{
					remoteSession = null;
				}

				try
				{
					LogOn(remoteSession);

					// invocationを呼び出し、WebServiceFacadeのメソッドを実行する
					invocation.Proceed();
				}
				finally
				{
					// Runs in finally so the session is removed and the logoff is audited even
					// when the target method throws.
					LogOff(remoteSession);
				}
			}
			catch (Exception e)
			{
				Log.Warn("Exception {0}.{1}, {2}", invocation.TargetType, invocation.TargetMethod.Name, e);
				// A bare throw keeps the original stack trace after the warning is logged.
				throw;
			}
		}

		private void LogOn(RemoteSessionInfo remoteSession)
		{
			SessionIdentity sessionIdentity;
			string authenticationType = OperationContext.Current.ServiceSecurityContext.PrimaryIdentity.AuthenticationType;
			// The ordinal match requires exact casing. Only identities authenticated by the custom
			// username/password validator are looked up by name in SessionIdentityBag. Every other
			// identity is wrapped from the Windows identity.
			if (string.Compare("CustomUsernamePasswordValidator", authenticationType, StringComparison.Ordinal) == 0 &&
				OperationContext.Current.ServiceSecurityContext.PrimaryIdentity.IsAuthenticated)
			{
				//username and password
				sessionIdentity = SessionIdentityBag.GetSessionIdentity(
					OperationContext.Current.ServiceSecurityContext.PrimaryIdentity.Name);
			}
			else
			{
				//windows user
				sessionIdentity = Server.Common.Remoting.SessionIdentity.Create(
					OperationContext.Current.ServiceSecurityContext.WindowsIdentity);
			}

			// The culture is fixed to en-us. MachineName is the client endpoint formatted as
			// "address:port".
			WSSession wsSession = new WSSession(sessionIdentity, CultureInfo.GetCultureInfo("en-us"))
			{
				MachineName = GetClientAddressAsString()
			};

			// Check if the user identity has any valid permissions.
			if (!userService.GetTotalPermissions(wsSession.Identity).HasZeroPermissions)
			{
				remotingService.AddSession(
					wsSession,
					null);
			}

			// Wait blocks until the audit is stored, and a failed audit surfaces here as an
			// AggregateException.
			loggerService.AddAuditAsync(remoteSession, DetailedLogType.LogonSuccsessful, LogCategoryType.Security).Wait();
		}

		private void LogOff(RemoteSessionInfo remoteSession)
		{
			// AddSessionによりRemoteに保持されたセッションを取得
			IRemoteSession principalSession = remotingService.CurrentPrincipalSession;
			// This happens when LogOn registered nothing, for example for a zero-permission user.
			if (principalSession == null)
			{
				Log.Debug("No session in LogOff");
				return;
			}

			// Check if the user has any valid permissions.
			if (!userService.GetTotalPermissions(principalSession.Identity).HasZeroPermissions)
			{
				remotingService.RemoveSession(principalSession);
			}

			loggerService.AddAuditAsync(remoteSession, DetailedLogType.LogoffSuccessful, LogCategoryType.Security).Wait();
		}

		private static string GetClientAddressAsString()
		{
			var prop = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
			return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", prop.Address, prop.Port);
		}
	}
}
