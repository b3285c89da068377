using System.Linq.Expressions;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// View model for the dialog where the user names a group of view frames.
    /// </summary>
    public class GroupViewFrameDialogViewModel : DialogViewModelBase, IGroupViewFrameDialogViewModel
    {
        /// <summary>Our Ctor.</summary>
        public GroupViewFrameDialogViewModel()
        {
            // A null or empty group name fails validation with this localized message.
            RegisterValidators(() => GroupName, new NotEmptyOrNullStringValidationRule(Resources.GroupViewFrameDialogViewMode_Enter_a_name_for_the_group));
        }
        
        /// <summary>
        /// Gets or sets the named used for the group.
        /// </summary>
        public string GroupName { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// Gets or sets the title for the models view.
        /// </summary>
        public string Title { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// Perform the OK actions.
        /// </summary>
        protected override bool OnOk()
        {
            // Always returns true; the only check on the name is the registered validator.
            Log.Info("GroupViewFrameDialog - OK Button Clicked");
            return true;
        }
    }
}
