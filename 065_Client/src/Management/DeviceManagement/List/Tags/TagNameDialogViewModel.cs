/*
 * Holds the title and the entered name for a tag name dialog. Both constructor arguments must be
 * non-null, and NewTagNameValidator checks Name against the given existing names.
 */
#nullable disable

using System;
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Management.DeviceManagement.List.Tags.Validators;

namespace Client.Management.DeviceManagement.List.Tags
{
    class TagNameDialogViewModel : DialogViewModelBase
    {
        internal TagNameDialogViewModel(string title, IEnumerable<string> existingNames)
        {
            ArgumentNullException.ThrowIfNull(title, nameof(title));
            ArgumentNullException.ThrowIfNull(existingNames, nameof(existingNames));

            Title = title;
            RegisterValidators(() => Name, new NewTagNameValidator(existingNames));
        }

        public string Title
        {
            get => Property(() => Title);
            // Title is set only through the constructor.
            private set => Property(() => Title, value);
        }

        public string Name
        {
            get => Property(() => Name);
            set => Property(() => Name, value);
        }
    }
}
