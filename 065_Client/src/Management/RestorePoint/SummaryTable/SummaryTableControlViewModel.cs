/*
 * Builds the restore point summary. Update rebuilds Sections from scratch, takes the supported
 * types in enum order, gives each Parameter entry its own section and merges other types into the
 * first regular section that accepts them. It then sets the no-configuration flag. It also
 * composes an information text from the titles of sections marked as included in reset to default.
 */
using CA.Core.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.SummaryTable
{
    public class SummaryTableControlViewModel : ViewModelBase, ISummaryTableControlViewModel
    {
        public SummaryTableControlViewModel()
        {
            this.Sections = new ObservableCollection<ISummarySectionControlViewModel>();
        }

        public ObservableCollection<ISummarySectionControlViewModel> Sections
        {
            get { return Get<ObservableCollection<ISummarySectionControlViewModel>>(); }
            private set { Set(value); }
        }

        public string InformationText 
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public Visibility InformationTextVisibility
        {
            get { return Get<Visibility>(); }
            private set { Set(value); }
        }

        public bool NoConfigurationVisible
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Example: PrivacyMask and DynamicPrivacyMask are supported. The first type creates a
        /// section whose SectionType accepts both, and the second type finds that section through
        /// Accepts and appends its items, so one section results.
        /// </summary>
        public void Update(IEnumerable<RestorePointItemViewModel> restorePointItems, IEnumerable<RestorePointItemTypeDto> supportedTypes)
        {
            this.Sections.Clear();

            // Ordering by enum value makes the section order independent of input order and
            // decides which type of a group creates that group's section.
            foreach (var type in supportedTypes.OrderBy(supportedType => supportedType))
            {
                // Where is deferred, so a section's RestorePointItems filters restorePointItems
                // again each time it is enumerated.
                var itemsOfType = restorePointItems.Where(item => item.ItemType == type);

                // Parameter is never merged, so each Parameter entry in supportedTypes adds a new
                // section, including duplicates.
                if (type == RestorePointItemTypeDto.Parameter)
                {
                    this.Sections.Add(new ParameterSummarySectionControlViewModel
                    {
                       RestorePointItems = itemsOfType,
                    });
                    continue;
                }

                // OfType skips parameter sections, so only regular sections are searched for a
                // match.
                var sectionToAddTo = this.Sections
                    .OfType<SummarySectionControlViewModel>()
                    .FirstOrDefault(s => s.Accepts(type));

                if (sectionToAddTo == null)
                {
                    this.Sections.Add(new SummarySectionControlViewModel
                    {
                        RestorePointItems = itemsOfType,
                        SectionType = type,
                    });
                }
                else
                {
                    // Concat is also deferred, so the merged sequence chains the queries without
                    // copying items.
                    sectionToAddTo.RestorePointItems = sectionToAddTo.RestorePointItems.Concat(itemsOfType);
                }
            }

            // True only when no item is a Parameter and supportedTypes is empty or holds nothing
            // but Parameter.
            this.NoConfigurationVisible = 
                !restorePointItems.Any(item => item.ItemType == RestorePointItemTypeDto.Parameter) 
                && !supportedTypes.Any(type => type != RestorePointItemTypeDto.Parameter);

            var supportedTypesText = this.SupportedTypes();
            // SupportedTypes returns null when no section qualifies, which collapses the text.
            this.InformationTextVisibility = string.IsNullOrEmpty(supportedTypesText) ? Visibility.Collapsed : Visibility.Visible;
            this.InformationText = Resources.SummaryTableControlViewModel_InformationText.FormatUI(supportedTypesText);
        }

        private string SupportedTypes()
        {
            // With titles A, B and C, the first part is "A, B" and the last is "C", and both go to
            // the separator resource. A single title is returned as it is, and no title gives
            // null.
            var includedSections = this.Sections.Where(section => section.IsIncludeInResetToDefault).Select(section => section.Title).ToList();
            if (!includedSections.Any())
            {
                return null;
            }

            if (includedSections.Count == 1)
            {
                return includedSections.First();
            }

            return Resources.SummaryTableControlViewModel_SupportedTypes_And_Seperator.FormatUI(
                string.Join(", ", includedSections.Take(includedSections.Count - 1)), includedSections.Last());
        }
    }
}
