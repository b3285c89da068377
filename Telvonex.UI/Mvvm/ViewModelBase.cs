using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm.Validation;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Base of the view models: property values are kept in a bag by name, a change raises
    /// PropertyChanged only when the value differs, and registered validators feed IDataErrorInfo.
    /// </summary>
    public abstract class ViewModelBase : IViewModelBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private readonly Dictionary<string, IValidationRule[]> validators = new Dictionary<string, IValidationRule[]>();

        private readonly Dictionary<string, string> errors = new Dictionary<string, string>();

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// The view bound to this view model, set by the view service when it shows one.
        /// </summary>
        public IView View { get; set; }

        public bool IsValid => this.errors.Count == 0;

        public string Error => this.errors.Values.FirstOrDefault();

        public string this[string columnName]
        {
            get
            {
                this.ValidateProperty(columnName);
                this.errors.TryGetValue(columnName, out var message);
                return message;
            }
        }

        public virtual void OnLoaded()
        {
            this.IsLoaded = true;
        }

        public virtual void OnUnloaded()
        {
            this.IsLoaded = false;
        }

        public virtual Task OnLoadedAsync()
        {
            return Task.CompletedTask;
        }

        public virtual Task OnUnloadedAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs every registered validator; a property that fails raises PropertyChanged so its
        /// binding shows the error.
        /// </summary>
        public bool Validate()
        {
            foreach (var propertyName in this.validators.Keys.ToList())
            {
                if (!this.ValidateProperty(propertyName))
                {
                    this.OnPropertyChanged(propertyName);
                }
            }

            return this.OnValidate();
        }

        protected virtual bool OnValidate()
        {
            return this.IsValid;
        }

        /// <summary>The property's value as stored (null when never set), for callers that cast it themselves.</summary>
        protected object Get([CallerMemberName] string propertyName = null)
        {
            return this.values.TryGetValue(propertyName, out var value) ? value : null;
        }

        protected T Get<T>([CallerMemberName] string propertyName = null)
        {
            return this.values.TryGetValue(propertyName, out var value) && value is T typed ? typed : default(T);
        }


        /// <summary>
        /// Stores the value; true (and PropertyChanged) only when it differs from the stored one.
        /// </summary>
        protected bool Set<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (this.values.TryGetValue(propertyName, out var old) && EqualityComparer<T>.Default.Equals((T)old, value))
            {
                return false;
            }

            if (old == null && !this.values.ContainsKey(propertyName) && EqualityComparer<T>.Default.Equals(default(T), value))
            {
                this.values[propertyName] = value;
                return false;
            }

            this.values[propertyName] = value;
            this.ValidateProperty(propertyName);
            this.OnPropertyChanged(propertyName);
            return true;
        }

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            this.ValidateProperty(propertyName);
            this.OnPropertyChanged(propertyName);
            return true;
        }

        protected T Property<T>(Expression<Func<T>> property)
        {
            return this.Get<T>(GetPropertyName(property));
        }

        protected bool Property<T>(Expression<Func<T>> property, T value)
        {
            return this.Set(value, GetPropertyName(property));
        }

        /// <summary>
        /// The getter, in the form that passes a (null) dummy second argument.
        /// </summary>
        protected T Property<T>(Expression<Func<T>> property, Telvonex.Core.Logging.Private.DummyParameter dummyParameter)
        {
            return this.Property(property);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            this.PropertyChanged?.Invoke(this, e);
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            this.OnPropertyChanged(GetPropertyName(property));
        }

        /// <summary>
        /// Every property (empty name); the call with no arguments, which the two params forms share.
        /// </summary>
        protected void OnPropertiesChanged()
        {
            this.NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// No names: every property (empty name). Otherwise each named one.
        /// </summary>
        protected void OnPropertiesChanged(params string[] propertyNames)
        {
            if (propertyNames == null || propertyNames.Length == 0)
            {
                this.NotifyAllPropertiesChanged();
                return;
            }

            foreach (var propertyName in propertyNames)
            {
                this.OnPropertyChanged(propertyName);
            }
        }

        protected void OnPropertiesChanged(params Expression<Func<object>>[] properties)
        {
            this.OnPropertiesChanged(properties.Select(GetPropertyName).ToArray());
        }

        protected void NotifyAllPropertiesChanged()
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(string.Empty));
        }

        protected void RegisterValidators<T>(Expression<Func<T>> property, params IValidationRule[] rules)
        {
            this.validators[GetPropertyName(property)] = rules;
        }

        protected void RegisterValidators(string propertyName, params IValidationRule[] rules)
        {
            this.validators[propertyName] = rules;
        }

        /// <summary>
        /// The rules are checked only while the condition holds; otherwise the property counts as valid.
        /// They are added to the rules already registered for the property.
        /// </summary>
        protected void RegisterValidators<T>(Expression<Func<T>> property, Func<bool> condition, params IValidationRule[] rules)
        {
            var propertyName = GetPropertyName(property);
            this.validators.TryGetValue(propertyName, out var registered);
            this.validators[propertyName] = (registered ?? new IValidationRule[0])
                .Concat(rules.Select(rule => (IValidationRule)new ConditionalValidationRule(condition, rule))).ToArray();
        }

        protected static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }

        /// <summary>
        /// The first failing rule's message becomes the property's error; true when all pass.
        /// </summary>
        private bool ValidateProperty(string propertyName)
        {
            if (propertyName == null || !this.validators.TryGetValue(propertyName, out var rules))
            {
                return true;
            }

            var property = this.GetType().GetProperty(propertyName);
            var value = property != null ? property.GetValue(this) : this.Get<object>(propertyName);
            var failed = rules.FirstOrDefault(rule => !rule.Validate(value));

            if (failed == null)
            {
                this.errors.Remove(propertyName);
                return true;
            }

            this.errors[propertyName] = failed.ErrorMessage;
            return false;
        }
    }
}
