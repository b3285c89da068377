/*
 * Describes an item in the configuration tabs: display text and metadata, a navigation id, a web
 * page order, a permission check and navigation lifecycle hooks. Leaving the item and removing its
 * tab each pair an async bool-returning step, whose isForced flag defaults to false, with a void
 * notification.
 */
using Telvonex.UI.Mvvm;
using Client.Application.Help;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Tab
{
    public interface IConfigurationItem : IFilterable, IHelpTopic
    {
        string AutomationId { get; }
        string Title { get; }
        string TelemetryName { get; }
        ProductionStatus ProductionStatus { get; }
        string ToolTip { get; }
        string Group { get; }
        string IconTemplateKey { get; }
        ConfigureItemId NavigationId { get; }
        int WebPageOrderId { get; }
        bool IsNavigatedTo { get; }
        /// <summary>
        /// IsActive and TabId are the only settable members.
        /// </summary>
        bool IsActive { get; set; }
        Guid TabId { get; set; }
        bool HasAccess(TotalUserPermissionsDto permissions);
        void OnNavigatedTo(bool initial);
        Task<bool> OnNavigatingFromAsync(bool isForced = false);
        void OnNavigatedFrom(bool initial);
        Task<bool> OnTabRemovingAsync(bool isForced = false);
        void OnTabRemoved();
    }
}
