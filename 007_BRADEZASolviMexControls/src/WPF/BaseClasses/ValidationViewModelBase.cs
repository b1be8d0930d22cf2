/*
 * Validates a view model's own properties through their DataAnnotations attributes and reports the
 * results through IDataErrorInfo, which WPF bindings query for error text. On construction the
 * concrete type is scanned once by reflection. The properties that carry at least one
 * ValidationAttribute, and their attributes, go into a static cache keyed by type, so later
 * instances of the same type reuse it. The indexer checks one property on demand and Error checks
 * every cached property. Both read the current value by reflection and collect the ErrorMessage of
 * each attribute whose IsValid returns false.
 */
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace BRADEZA.SolviMex.Controls.WPF.BaseClasses
{
    public abstract class ValidationViewModelBase : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// The runtime type of the derived view model, used as the key into the shared cache.
        /// </summary>
        private readonly Type _thisType;
        private readonly TypesContent _typesContent;

        /// <summary>
        /// Reflection data for one type. A name that is missing here means there is nothing to
        /// validate, so lookups return null instead of throwing.
        /// </summary>
        private class TypePropertyContent
        {
            private readonly Type _type;
            private readonly Dictionary<string, PropertyInfo> _propertyInfos = new Dictionary<string, PropertyInfo>();
            private readonly Dictionary<string, ValidationAttribute[]> _validators = new Dictionary<string, ValidationAttribute[]>();

            public TypePropertyContent(Type type)
            {
                _type = type;
                LoadData();
            }

            public PropertyInfo GetPropertInfo(string propertyName)
            {
                if (!_propertyInfos.ContainsKey(propertyName))
                    return null;

                return _propertyInfos[propertyName];
            }

            public PropertyInfo[] GetPropertInfos()
            {
                return _propertyInfos.Values.ToArray();
            }

            public ValidationAttribute[] GetValidationAttribute(string propertyName)
            {
                if (!_validators.ContainsKey(propertyName))
                    return null;

                return _validators[propertyName];
            }

            private void LoadData()
            {
                // Only public properties are scanned. A property without any ValidationAttribute
                // is left out of both dictionaries, so the two always hold the same names.
                foreach (PropertyInfo propInfo in _type.GetProperties())
                {
                    var customAttributes = propInfo.GetCustomAttributes(typeof(ValidationAttribute), true);
                    if (customAttributes.Length > 0)
                    {
                        _validators.Add(propInfo.Name, (ValidationAttribute[])customAttributes);
                        _propertyInfos.Add(propInfo.Name, propInfo);
                    }
                }
            }
        }

        private class TypesContent
        {
            /// <summary>
            /// Static, so each concrete type is scanned once for the whole process and every
            /// instance of that type shares the same entries.
            /// </summary>
            private static readonly Dictionary<Type, TypePropertyContent> _types = new Dictionary<Type, TypePropertyContent>();

            /// <summary>
            /// Adds an entry only when the type is not cached yet, so a second instance of the same
            /// view model reuses the first scan.
            /// </summary>
            public TypesContent(Type type)
            {
                if (!_types.ContainsKey(type))
                    _types.Add(type, new TypePropertyContent(type));
            }

            /// <summary>
            /// 指定のTypeのPropertyInfoの取得
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            public PropertyInfo[] GetPropertInfos(Type type)
            {
                if (!_types.ContainsKey(type))
                    return null;

                return _types[type].GetPropertInfos();
            }

            /// <summary>
            /// 指定のプロパティPropertyInfoの取得
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            public PropertyInfo GetPropertyInfo(Type type, string propertyName)
            {
                if (_types.ContainsKey(type))
                    return _types[type].GetPropertInfo(propertyName);

                return null;
            }

            public ValidationAttribute[] GetValidationAttribute(Type type, string propertyName)
            {
                if (_types.ContainsKey(type))
                    return _types[type].GetValidationAttribute(propertyName);

                return null;
            }
        }

        /// <summary>
        /// GetType returns the most derived type, so attributes on properties declared in the
        /// subclass are found.
        /// </summary>
        protected ValidationViewModelBase()
        {
            _thisType = GetType();
            _typesContent = new TypesContent(_thisType);
        }

        public string Error
        {
            get
            {
                var propInfos = _typesContent.GetPropertInfos(_thisType);

                List<string> result = new List<string>();

                // Example: a Name property with [Required] and [StringLength(5)] holding "abcdefg"
                // adds only the StringLength message. When every property passes, the result is an
                // empty string.
                foreach (PropertyInfo propInfo in propInfos)
                {
                    var validators = _typesContent.GetValidationAttribute(_thisType, propInfo.Name);
                    var validateValue = propInfo.GetValue(this, null);
                    var errors = validators.Where(v => !v.IsValid(validateValue)).Select(v => v.ErrorMessage).ToArray();
                    result.AddRange(errors);
                }

                return string.Join(Environment.NewLine, result.ToArray());
            }
        }

        public string this[string columnName]
        {
            get
            {
                // An unknown name, or a property with no validation attributes, is absent from the
                // cache and yields an empty string, which WPF treats as no error.
                var prop = _typesContent.GetPropertyInfo(_thisType, columnName);
                var validators = _typesContent.GetValidationAttribute(_thisType, columnName);
                if (prop == null || validators == null)
                    return string.Empty;
                var value = prop.GetValue(this, null);
                List<string> result = new List<string>();
                foreach (ValidationAttribute validator in validators)
                    if (!validator.IsValid(value))
                        result.Add(validator.ErrorMessage);

                // Raised on every lookup, valid or not, so anything bound to Error re-reads the
                // summary after each per-property check.
                NotifyPropertyChanged(nameof(Error));

                // When several attributes on one property fail, their messages are joined one per
                // line.
                return string.Join(Environment.NewLine, result.ToArray());
            }
        }
    }
}
