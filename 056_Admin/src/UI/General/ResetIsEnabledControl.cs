/*
 * Content control whose IsEnabled defaults to true and is kept as set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Admin.UI.General
{
    public class ResetIsEnabledControl : ContentControl
    {
        static ResetIsEnabledControl()
        {
            // The identity coercion replaces the base one, so a disabled ancestor no longer forces
            // this control to false.
            IsEnabledProperty.OverrideMetadata(
                typeof(ResetIsEnabledControl),
                new UIPropertyMetadata(
                    true,
                    (_, __) => { },
                    (_, x) => x));
        }
    }
}
