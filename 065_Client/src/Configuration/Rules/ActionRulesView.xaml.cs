using System.Windows.Controls;

namespace Client.Configuration.Rules
{
    /// <summary>
    /// The page of the rules configuration item (<see cref="ActionRulesViewModel"/>): the rule list and the rule editor.
    /// </summary>
    public partial class ActionRulesView : UserControl
    {
        public ActionRulesView()
        {
            InitializeComponent();
        }
    }
}
