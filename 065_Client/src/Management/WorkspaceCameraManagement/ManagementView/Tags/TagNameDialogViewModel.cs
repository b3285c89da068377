/*
 * View model for a titled dialog that asks for a tag name and checks it against the given existing
 * names with NewTagNameValidator. The constructor throws on an empty or null title or a null name
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Telvonex.UI.Mvvm.Validation;
using Client.Management.WorkspaceCameraManagement.ManagementView.Tags.Validators;
using Client.Properties;
using Telvonex.UI.Mvvm;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    internal class TagNameDialogViewModel : DialogViewModelBase
    {
        internal TagNameDialogViewModel(string title,
            IEnumerable<string> existingNames)
        {
            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentException("Cannot be null or empty.", nameof(title));
            }
            if (existingNames == null)
            {
                throw new ArgumentNullException(nameof(existingNames));
            }
           
            // The setter is private, so the title is fixed for the dialog's lifetime.
            Title = title;

            // The validator receives the existing names once, here, and checks every value
            // assigned to Name against them.
            RegisterValidators(() => Name,
                new NewTagNameValidator(existingNames));

        }

        public string Title
        {
            get { return Property(() => Title); }
            private set { Property(() => Title, value); }
        }

        public string Name
        {
            get { return Property(() => Name); }
            set { Property(() => Name, value); }
        }
    }
}
