/*
 * Models one section of a restore point summary table. Setting SectionType chooses the section's
 * title and the group of item types it takes, and Accepts answers whether an item type belongs to
 * that group. Related types share one section, such as both kinds of privacy mask or the three
 * kinds of motion detection window. RestorePointItems holds the items the section shows, and
 * NothingToAddText is built from the title each time the section type is set.
 */
using CA.Core.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.SummaryTable
{
    public class SummarySectionControlViewModel : ViewModelBase, ISummarySectionControlViewModel
    {
        /// <summary>
        /// Item types this section groups. It is rebuilt on every SectionType set and read only by
        /// Accepts.
        /// </summary>
        private readonly IList<RestorePointItemTypeDto> acceptsTypes;

        public SummarySectionControlViewModel()
        {
            // Starts empty, so Accepts returns false for every type until SectionType has been
            // set.
            this.acceptsTypes = new List<RestorePointItemTypeDto>();
        }

        public virtual IEnumerable<RestorePointItemViewModel> RestorePointItems
        {
            get { return Get<IEnumerable<RestorePointItemViewModel>>(); }
            set { Set(value); }
        }

        public RestorePointItemTypeDto SectionType
        {
            get { return Get<RestorePointItemTypeDto>(); }
            set
            {
                // Clearing first makes a second assignment replace the old group instead of adding
                // to it.
                this.acceptsTypes.Clear();
                switch (value)
                {
                    case RestorePointItemTypeDto.Action:
                        this.Title = Resources.SummaryTableControlViewModel_SupportedTypes_ActionRules;
                        this.acceptsTypes.Add(RestorePointItemTypeDto.Action);
                        break;
                    // Either mask kind yields the same group, so whichever type arrives first
                    // creates the section and the other is then accepted into it.
                    case RestorePointItemTypeDto.PrivacyMask:
                    case RestorePointItemTypeDto.DynamicPrivacyMask:
                        this.Title = Resources.SummaryTableControlViewModel_SupportedTypes_PrivacyMasks;
                        this.acceptsTypes.Add(RestorePointItemTypeDto.PrivacyMask);
                        this.acceptsTypes.Add(RestorePointItemTypeDto.DynamicPrivacyMask);
                        break;
                    case RestorePointItemTypeDto.StreamProfiles:
                        this.Title = Resources.SummaryTableControlViewModel_SupportedTypes_StreamProfiles;
                        this.acceptsTypes.Add(RestorePointItemTypeDto.StreamProfiles);
                        break;
                    case RestorePointItemTypeDto.IncludedWindows:
                    case RestorePointItemTypeDto.ExcludedWindows:
                    case RestorePointItemTypeDto.FocusedWindow:
                        this.Title = Resources.SummaryTableControlViewModel_SupportedTypes_MotionDetectionWindows;
                        this.acceptsTypes.Add(RestorePointItemTypeDto.IncludedWindows);
                        this.acceptsTypes.Add(RestorePointItemTypeDto.ExcludedWindows);
                        this.acceptsTypes.Add(RestorePointItemTypeDto.FocusedWindow);
                        break;
                    // A type not listed here, such as Parameter, leaves acceptsTypes empty and
                    // Title at its previous value.
                    default:
                        Asserter.Fail("Unsupported type: {0}", value);
                        break;
                }
                // Reads the Title set in the switch above, so it must stay after the switch.
                this.NothingToAddText = Resources.SummarySectionControlViewModel_NothingToAddText.FormatUI(this.Title);
                Set(value);
            }
        }

        public string Title 
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Every section of this class counts toward the list of titles that the summary table
        /// joins into its information text.
        /// </summary>
        public bool IsIncludeInResetToDefault => true;

        public string NothingToAddText
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public bool Accepts(RestorePointItemTypeDto type)
        {
            // A linear scan over at most three entries.
            return this.acceptsTypes.Any(t => t == type);
        }
    }
}
