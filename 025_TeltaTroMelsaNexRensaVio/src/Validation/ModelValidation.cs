using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace TeltaTro.MelsaNex.Validation
{
    /// <summary>
    /// Base of the dialog view models: property change notice, and the DataAnnotations checks of each property,
    /// whose messages are kept per property and shown by the bindings through INotifyDataErrorInfo.
    /// </summary>
    public abstract class ModelValidation : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Count > 0;

        public bool IsValid => !HasErrors;

        public IEnumerable GetErrors(string propertyName)
        {
            return propertyName != null && _errors.TryGetValue(propertyName, out var errors) ? errors : null;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Checks one value against the attributes of the named property and keeps the messages.
        /// </summary>
        protected void ValidateProperty(object value, string propertyName)
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateProperty(value, new ValidationContext(this) { MemberName = propertyName }, results);
            var messages = results.Select(result => result.ErrorMessage).ToList();
            if (messages.Count > 0)
                _errors[propertyName] = messages;
            else if (!_errors.Remove(propertyName))
                return;
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Checks every property that carries a validation attribute; IsValid tells the outcome.
        /// </summary>
        public void Validate()
        {
            foreach (var property in GetType().GetProperties()
                         .Where(p => p.IsDefined(typeof(ValidationAttribute), true)))
            {
                ValidateProperty(property.GetValue(this), property.Name);
            }
        }
    }
}
