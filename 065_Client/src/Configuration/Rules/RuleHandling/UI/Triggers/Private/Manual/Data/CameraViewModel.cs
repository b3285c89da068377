/*
 * A camera row for manual trigger buttons, holding an ordered button list keyed by ButtonId.
 * Adding, replacing or removing buttons goes through the id. Any change to Buttons raises change
 * notification for every property, which keeps ArrangeVisibility current. The subclasses are rows
 * that stand for a multiple selection or no selection of cameras or maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.Controls.NaturalSorting;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data
{
    public class CameraViewModel : ViewModelBase, IFilterable, ICloneable
    {
        private readonly int id;
        private readonly string name;
        private readonly ComparableName sortableName;

        public IConcurrentObservableCollection<Button> Buttons { get; } = new ConcurrentObservableCollection<Button>();

        public CameraViewModel(int id, string name, bool isBound = false)
        {
            this.id = id;
            this.name = name;
            this.IsBound = isBound;

            // Subscribed in the constructor, so every later change to Buttons, including the
            // AddRange in Clone, notifies all properties.
            this.Buttons.CollectionChanged += Buttons_CollectionChanged;

            this.sortableName = new ComparableName(name);
        }

        public int Id => id;

        public string Name => name;

        public ComparableName SortableName => sortableName;

        /// <summary>
        /// Example: a bound camera with two buttons shows the arrange link, while one with a single
        /// button or an unbound camera hides it.
        /// </summary>
        public Visibility ArrangeVisibility =>
            this.IsBound && this.Buttons.Count() > 1 ? Visibility.Visible : Visibility.Collapsed;

        public bool IsBound
        {
            get { return Property(() => this.IsBound); }
            set
            {
                Property(() => this.IsBound, value);
                // ArrangeVisibility depends on IsBound, so its change must be raised alongside.
                OnPropertiesChanged(() => this.ArrangeVisibility);
            }
        }

        public void AddOrReplaceButton(Button button)
        {
            // Matching is by ButtonId. An existing button is replaced at the same index, which
            // keeps the order the user arranged.
            int index = this.Buttons.IndexOf(b => b.ButtonId == button.ButtonId);
            if (index == -1)
            {
                this.Buttons.Add(button);
            }
            else
            {
                this.Buttons.RemoveAt(index);
                this.Buttons.Insert(index, button);
            }
        }

        public void RemoveButton(Button button)
        {
            // Matches by ButtonId only, so a button with other labels but the same id is still
            // removed. When there is no match, nothing changes.
            int index = this.Buttons.IndexOf(b => b.ButtonId == button.ButtonId);
            if (index != -1)
            {
                this.Buttons.RemoveAt(index);
            }
        }

        #region ICloneable Members
        public object Clone()
        {
            // IsBound is passed to the constructor and each button is cloned, so the copy shares
            // no Button instances with this row.
            var clone = new CameraViewModel(this.Id, this.Name, this.IsBound);
            if (this.Buttons != null)
            {
                clone.Buttons.AddRange(this.Buttons.Select(b => (Button)b.Clone()));
            }

            return clone;
        }
        #endregion

        /// <summary>
        /// Example: buttons with ids 3 and 5 give true for 3. Only id 3 gives false, and an empty
        /// list always gives false.
        /// </summary>
        public bool HasAnyButtonsExcept(int? buttonId)
        {
            return this.Buttons.Any(button => button.ButtonId != buttonId);
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { this.Name };
        }

        public override string ToString()
        {
            return this.Name;
        }

        private void Buttons_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Notifies every property rather than only ArrangeVisibility.
            this.NotifyAllPropertiesChanged();
        }
    }

    /// <summary>
    /// A camera row that carries the list of cameras it stands for in SelectedCameras.
    /// </summary>
    internal class MultipleCamerasSelectedViewModel : CameraViewModel
    {
        public MultipleCamerasSelectedViewModel(int id, string name)
            : base(id, name)
        {
            this.SelectedCameras = new List<CameraViewModel>();
        }

        public IList<CameraViewModel> SelectedCameras { get; set; }
    }

    /// <summary>
    /// A map row that carries the list of maps it stands for in SelectedMaps.
    /// </summary>
    internal class MultipleMapsSelectedViewModel : BindableMapViewModel
    {
        public MultipleMapsSelectedViewModel(int id, string name)
            : base(id, name)
        {
            this.SelectedMaps = new List<BindableMapViewModel>();
        }

        public IList<BindableMapViewModel> SelectedMaps { get; set; }
    }

    /// <summary>
    /// Adds no members, so only its type differs from CameraViewModel.
    /// </summary>
    internal class NoCameraSelectedViewModel : CameraViewModel
    {
        public NoCameraSelectedViewModel(int id, string name)
            : base(id, name)
        {
        }
    }

    /// <summary>
    /// Adds no members, so only its type differs from BindableMapViewModel.
    /// </summary>
    internal class NoMapSelectedViewModel : BindableMapViewModel
    {
        public NoMapSelectedViewModel(int id, string name)
            : base(id, name)
        {
        }
    }
}
