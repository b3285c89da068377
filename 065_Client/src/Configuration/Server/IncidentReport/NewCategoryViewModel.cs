/*
 * Holds the category name typed before it is added, validated as a path part;
 * IncidentReportConfigurationViewModel enables its add command only when it passes.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using System.Linq.Expressions;

namespace Client.Configuration.Server.IncidentReport
{
    public class NewCategoryViewModel : ViewModelBase
    {
        public NewCategoryViewModel()
        {
            RegisterValidators(() => NewCategoryName,
                new PathPartValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredCategoryIsInvalid));
        }
        public string NewCategoryName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
    }
}
