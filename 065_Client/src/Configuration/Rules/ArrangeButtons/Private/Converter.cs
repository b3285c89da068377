/*
 * Converts buttons between ArrangeButton, MinimalButtonViewModel and ButtonConfiguration by
 * copying id, label and untoggle label field by field. The overloads share the name To and differ
 * only by argument type. Single objects and lists are converted at once, but the view-model
 * sequence is converted lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Configuration.Rules.ArrangeButtons.Private
{
    public static class Converter
    {
        public static MinimalButtonViewModel To(ArrangeButton button)
        {
            return new MinimalButtonViewModel(button.ButtonId, button.ButtonLabel, button.ButtonUntoggleLabel);
        }

        public static IEnumerable<ArrangeButton> To(IEnumerable<MinimalButtonViewModel> buttonViewModels)
        {
            // Select is deferred, so no ArrangeButton is created until the result is enumerated,
            // and each enumeration builds new instances.
            return buttonViewModels.Select(buttonViewModel => new ArrangeButton(buttonViewModel.Id, buttonViewModel.Label, buttonViewModel.UntoggleLabel));
        }

        public static ArrangeButton To(ButtonConfiguration buttonConfiguration)
        {
            return new ArrangeButton(buttonConfiguration.Id, buttonConfiguration.Label, buttonConfiguration.UntoggleLabel);
        }

        public static IList<ArrangeButton> To(IEnumerable<ButtonConfiguration> buttonConfigurations)
        {
            // The method group resolves to the single-configuration overload, and ToList converts
            // every item before returning.
            return buttonConfigurations.Select(To).ToList();
        }
    }
}
