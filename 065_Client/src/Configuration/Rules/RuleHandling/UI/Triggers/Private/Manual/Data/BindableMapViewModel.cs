/*
 * A map row for manual trigger button binding, holding an id, a name, a bound flag and its button
 * bindings. Filtering matches on the name alone, and Clone copies the row together with a new list
 * of cloned bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data
{
    public class BindableMapViewModel : ViewModelBase, IFilterable, ICloneable
    {
        public BindableMapViewModel(int id, string name)
        {
            this.Id = id;
            this.Name = name;
            this.ButtonBindings = new List<ButtonMapBinding>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsBound
        {
            get { return Property(() => this.IsBound); }
            set { Property(() => this.IsBound, value); }
        }
        /// <summary>
        /// Public setter, so the whole list can be swapped. Clone relies on it to attach its copied
        /// list.
        /// </summary>
        public IList<ButtonMapBinding> ButtonBindings { get; set; }

        public object[] GetFilterableObjects()
        {
            return new object[] { this.Name };
        }

        public object Clone()
        {
            // The clone gets its own list of cloned bindings, so changing the clone's bindings
            // leaves this row's list untouched. IsBound is copied as well.
            return new BindableMapViewModel(this.Id, this.Name)
            {
                IsBound = this.IsBound,
                ButtonBindings = this.ButtonBindings.Select(
                    binding => (ButtonMapBinding)binding.Clone()).ToList()
            };
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
