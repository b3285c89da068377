/*
 * Abstract base that every configuration item derives from, combining the configuration-item,
 * filter and help-source contracts with the MVVM view-model base. Subclasses must provide title,
 * tooltip, group, icon template, sort order, help identifier and an access check. Items are not
 * beta unless overridden, and by default filtering matches only the title and group.
 */
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using System.Windows;
using Client.Configuration.Tab;

namespace Client.Configuration.Workspace
{
    public abstract class ConfigurationItemBase : Telvonex.UI.Mvvm.ViewModelBase, IConfigurationItem, Telvonex.UI.Mvvm.IFilterable, Telvonex.UI.IHelpSource
    {
        #region Telvonex.UI.IHelpSource

        public abstract string HelpIdentifier { get; }

        #endregion Telvonex.UI.IHelpSource

        #region IConfigurationItem

        public abstract string Title { get; }
        public abstract string ToolTip { get; }
        public abstract string Group { get; }

        public abstract string IconTemplate { get; }
        public abstract ConfigureItemSortOrder Order { get; }

        public abstract bool HasAccess(TotalUserPermissionsDto permissions);

        public virtual bool IsBeta
        {
            get { return false; }
        }

        public virtual object[] GetFilterableObjects()
        {
            return new object[] { Title, Group };
        }

        #endregion IConfigurationItem
    }
}
