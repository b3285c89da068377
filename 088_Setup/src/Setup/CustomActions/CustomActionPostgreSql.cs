/*
 * Exposes five installer entry points for the PostgreSQL lifecycle: initialize, stop, roll back,
 * uninstall and upgrade. Each wraps the MSI Session in a SessionWrapper and resolves, from the
 * shared DependencyInjection container, a factory delegate that takes an ISessionWrapper. It
 * invokes that factory to build the matching component and returns the component's ActionResult
 * unchanged. The entry points keep no state and hold no logic of their own.
 */
using System;

using Setup.CustomActions.PostgreSql;
using Setup.CustomActions.Util.Wrappers;

using WixToolset.Dtf.WindowsInstaller;

using ActionResult = WixToolset.Dtf.WindowsInstaller.ActionResult;

namespace Setup.CustomActions
{
    public static class CustomActionPostgreSql
    {
        [CustomAction]
        public static ActionResult InitializePostgreSql(Session session)
        {
            var sessionWrapper = new SessionWrapper(session);
            // The factory is resolved without a session and only invoked once the wrapper exists,
            // so the component it builds receives this call's session.
            var postgreSqlInstaller = DependencyInjection.Instance.Resolve<Func<ISessionWrapper, IPostgreSqlInstall>>();

            return postgreSqlInstaller.Invoke(sessionWrapper).InitializePostgreSql();
        }

        [CustomAction]
        public static ActionResult StopPostgreSql(Session session)
        {
            var sessionWrapper = new SessionWrapper(session);
            var postgreSqlStopper = DependencyInjection.Instance.Resolve<Func<ISessionWrapper, IPostgreSqlStop>>();

            return postgreSqlStopper.Invoke(sessionWrapper).Stop();
        }

        [CustomAction]
        public static ActionResult RollbackPostgreSql(Session session)
        {
            var sessionWrapper = new SessionWrapper(session);
            var postgreSqlRollback = DependencyInjection.Instance.Resolve<Func<ISessionWrapper, IPostgreSqlRollback>>();

            return postgreSqlRollback.Invoke(sessionWrapper).RollbackPostgreSql();
        }

        [CustomAction]
        public static ActionResult UninstallPostgreSql(Session session)
        {
            var sessionWrapper = new SessionWrapper(session);
            var postgreSqlUninstaller = DependencyInjection.Instance.Resolve<Func<ISessionWrapper, IPostgreSqlUninstall>>();

            return postgreSqlUninstaller.Invoke(sessionWrapper).UninstallPostgreSql();
        }

        [CustomAction]
        public static ActionResult UpgradePostgreSql(Session session)
        {
            var sessionWrapper = new SessionWrapper(session);
            var postgreSqlUpgrade = DependencyInjection.Instance.Resolve<Func<ISessionWrapper, IPostgreSqlUpgrade>>();

            return postgreSqlUpgrade.Invoke(sessionWrapper).UpgradePostgreSql();
        }
    }
}
