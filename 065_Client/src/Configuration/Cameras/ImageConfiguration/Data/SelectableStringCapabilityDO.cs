/*
 * Lists the choices available for a string setting chosen from a fixed set.
 */
using System.Collections.Generic;
using System.Windows;

namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    public class SelectableStringCapabilityDO : ImageCapabilityDO
    {
        /// <summary>
        /// Defaults to null, not an empty sequence, when never assigned.
        /// </summary>
        public static readonly DependencyProperty SelectableStringsProperty =
            DependencyProperty.Register("SelectableStrings", typeof(IEnumerable<SelectableStringDO>), typeof(SelectableStringCapabilityDO));

        public IEnumerable<SelectableStringDO> SelectableStrings
        {
            get { return (IEnumerable<SelectableStringDO>)GetValue(SelectableStringsProperty); }
            set { SetValue(SelectableStringsProperty, value); }
        }
    }
}
