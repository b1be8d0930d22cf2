using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BRADEZA.SolviMex.Core.Classes
{
    /// <summary>
    /// Change notification and validation for models: each property is checked against its
    /// validation attributes (System.ComponentModel.DataAnnotations), and the failures are kept
    /// per property until the property is valid again.
    /// </summary>
    public abstract class NotifyBase : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Whether any property failed its last validation.
        /// </summary>
        public bool HasErrors
        {
            get { return errors.Count > 0; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            return propertyName != null && errors.TryGetValue(propertyName, out List<string> messages) ? messages : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Validates every property that carries a validation attribute, with its current value.
        /// </summary>
        public void Validate()
        {
            foreach (var property in GetType().GetProperties())
            {
                if (property.GetIndexParameters().Length == 0 && property.IsDefined(typeof(ValidationAttribute), true))
                {
                    ValidateProperty(property.GetValue(this), property.Name);
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged with an empty name, which tells bindings that every property changed.
        /// </summary>
        public void NotifyAllProperties()
        {
            NotifyPropertyChanged(string.Empty);
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Checks the value against the validation attributes of the named property and keeps
        /// their error messages, or drops the property's errors when the value is valid.
        /// </summary>
        protected void ValidateProperty(object value, string propertyName)
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateProperty(value, new ValidationContext(this) { MemberName = propertyName }, results);
            bool changed = errors.Remove(propertyName) || results.Count > 0;
            if (results.Count > 0)
            {
                errors[propertyName] = results.Select(r => r.ErrorMessage).ToList();
            }
            if (changed)
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }
    }
}
