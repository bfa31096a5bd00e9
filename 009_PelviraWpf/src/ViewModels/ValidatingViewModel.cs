/*
 * View model that validates properties through a list of rules per property, each rule returning
 * an error message, or null or empty when valid, and exposes the results through IDataErrorInfo.
 * At most one error is stored per property: the first failing rule in list order, together with
 * its position. Because the position is kept, inserting or removing a rule can adjust the stored
 * error or re-run from that point instead of re-checking everything. Every NotifyPropertyChanged
 * through this class re-validates the named property first; internal notifications call the base
 * method directly to skip that. HasValidationErrors and the externally set ViewHasValidationErrors
 * combine into DataIsValid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;

namespace Pelvira.Wpf.ViewModels
{
    public abstract class ValidatingViewModel : ViewModelBase, IDataErrorInfo
    {
        #region types

        /// <summary>
        /// RuleIndex is the position, in the property's rule list, of the rule that produced
        /// Description. Because this is a struct, a changed copy must be written back into the
        /// dictionary, as the index updates below do.
        /// </summary>
        private struct ValidationError
        {
            public string Description;
            public int RuleIndex;

            public ValidationError(string description, int ruleIndex)
            {
                Description = description;
                RuleIndex = ruleIndex;
            }
        }

        #endregion

        #region fields

        private bool _hasValidationErrors;
        private bool _viewHasValidationErrors;

        /// <summary>
        /// Keyed by property name; it holds only properties whose validation currently fails.
        /// </summary>
        private Dictionary<string, ValidationError> _errors;
        /// <summary>
        /// Holds each property's rules in evaluation order. Both dictionaries are created on first
        /// use by the accessors below.
        /// </summary>
        private Dictionary<string, List<Func<string>>> _propertyValidationRules;

        #endregion

        #region private members

        /// <summary>
        /// Created on first access, so readers never see null.
        /// </summary>
        private Dictionary<string, ValidationError> ValidationErrors
        {
            get
            {
                if (_errors == null)
                {
                    _errors = new Dictionary<string, ValidationError>();
                }
                return _errors;
            }
        }

        private Dictionary<string, List<Func<string>>> ValidationRules
        {
            get
            {
                if (_propertyValidationRules == null)
                {
                    _propertyValidationRules = new Dictionary<string, List<Func<string>>>();
                }
                return _propertyValidationRules;
            }
        }

        #endregion

        #region public members

        /// <summary>
        /// True only when neither the model's rules nor the externally set flag report errors.
        /// </summary>
        public bool DataIsValid
        {
            get { return !this.HasValidationErrors && !this.ViewHasValidationErrors; }
        }

        public bool HasValidationErrors
        {
            get { return _hasValidationErrors; }
            protected set
            {
                // DataIsValid is captured before the change so that it is announced only when it
                // flips. For example, setting this to true while ViewHasValidationErrors is
                // already true leaves DataIsValid false and unannounced.
                // base.NotifyPropertyChanged skips this class's re-validation.
                if (_hasValidationErrors != value)
                {
                    bool oldValue = this.DataIsValid;
                    _hasValidationErrors = value;
                    base.NotifyPropertyChanged("HasValidationErrors");
                    if (oldValue != this.DataIsValid)
                    {
                        base.NotifyPropertyChanged("DataIsValid");                    
                    }
                }
            }
        }

        public bool ViewHasValidationErrors
        {
            get { return _viewHasValidationErrors; }
            // Public, unlike HasValidationErrors, so code outside the model can mark the data
            // invalid. It follows the same DataIsValid announcement rule.
            set
            {
                if (_viewHasValidationErrors != value)
                {
                    bool oldValue = this.DataIsValid;
                    _viewHasValidationErrors = value;
                    base.NotifyPropertyChanged("ViewHasValidationErrors");
                    if (oldValue != this.DataIsValid)
                    {
                        base.NotifyPropertyChanged("DataIsValid");
                    }
                }
            }
        }
        
        public ValidatingViewModel()
        {

        }

        #region IDataErrorInfo methods

        #region IDataErrorInfo members

        /// <summary>
        /// Joins the stored descriptions with newlines, one per failing property. It is null when
        /// nothing fails, which IDataErrorInfo consumers treat as no error.
        /// </summary>
        public string Error
        {
            get
            {
                string result = null;
                foreach (ValidationError error in ValidationErrors.Values)
                {
                    if (result == null)
                    {
                        result = error.Description;
                    }
                    else
                    {
                        result = result + "\n" + error.Description;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the stored message for the property, or null. WPF shows a validation error for a
        /// bound property only when this value is non-empty.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {

                if (ValidationErrors.ContainsKey(propertyName))
                {
                    return ValidationErrors[propertyName].Description;
                }
                else
                {
                    return null;
                }
            }

        }

        #endregion

        #endregion

        #region property validation

        protected void AddPropertyValidationRule(string propertyName, Func<string> rule)
        {
            // Проверяем параметры
            if (string.IsNullOrEmpty(propertyName) || rule == null)
            {
                return;
            }

            int ruleIndex = 0;
            List<Func<string>> rules;
            if (this.ValidationRules.TryGetValue(propertyName, out rules))    // Если правила для свойства уже есть 
            {
                ruleIndex = rules.Count;
                rules.Add(rule);  // добавляем в список
            }
            else                    // Если правил для свойства еще нет
            {
                ruleIndex = 0;
                // A property seen for the first time starts a list that holds only this rule, at
                // index 0.
                this.ValidationRules.Add(propertyName,
                    new List<Func<string>>() { rule });     // добавляем список с заданным правилом
            }

            // The new rule runs only when the property has no stored error, because an existing
            // error comes from an earlier rule, which still wins. With no stored error, the
            // earlier rules are taken as passing, so only the new rule needs to run.
            // base.NotifyPropertyChanged refreshes the bound property without re-running its
            // rules.
            if (!ValidationErrors.ContainsKey(propertyName))
            {
                string description = rule();                // Выполняем новое правило
                if (!string.IsNullOrEmpty(description))      // Если обнаружили нарушения
                {
                    ValidationError error = new ValidationError(description, ruleIndex);
                    ValidationErrors.Add(propertyName, error);
                    base.NotifyPropertyChanged(propertyName);
                    this.NotifyPropertyChanged(() => this.Error);
                    this.HasValidationErrors = true;
                }
            }

        }

        /// <summary>
        /// A bool rule marks a violation by returning true: true yields errorMessage, and false
        /// yields null, meaning valid.
        /// </summary>
        protected void AddPropertyValidationRule(string propertyName, Func<bool> rule, string errorMessage)
        {

            if (!string.IsNullOrEmpty(propertyName) && rule != null)
            {
                this.AddPropertyValidationRule(propertyName, () =>
                    {
                        if (!rule()) return null;
                        return errorMessage;
                    });
            }
        }

        /// <summary>
        /// The property name is taken from the lambda through NameOf, and then the string overload
        /// applies.
        /// </summary>
        protected void AddPropertyValidationRule<T>(Expression<Func<T>> property, Func<string> rule)
        {
            if (property != null && rule != null)
            {
                this.AddPropertyValidationRule(this.NameOf<T>(property), rule);
            }
        }

        protected void AddPropertyValidationRule<T>(Expression<Func<T>> property, Func<bool> rule, string errorMessage)
        {
            if (property != null && rule != null)
            {
                this.AddPropertyValidationRule<T>(property, () =>
                    {
                        if (!rule()) return null;
                        return errorMessage;
                    });
            }
        }

        /// <summary>
        /// Returns 0 for a property with no rules. Insert accepts positions from 0 up to this
        /// count; remove accepts positions below it.
        /// </summary>
        protected int GetPropertyValidationRulesCount(string propertyName)
        {
            if (this.ValidationRules.ContainsKey(propertyName))
            {
                return this.ValidationRules[propertyName].Count;
            }
            else
            {
                return 0;
            }
        }

        protected void InsertPropertyValidationRule(string propertyName, Func<string> rule, int position)
        {
            // Проверяем параметры
            if (string.IsNullOrEmpty(propertyName) || rule == null)
            {
                return;
            }

            // Находим или создаем набор правил для свойства
            int ruleIndex = 0;
            List<Func<string>> rules;
            if (this.ValidationRules.TryGetValue(propertyName, out rules))    // Если правила для свойства уже есть 
            {
                // Out-of-range positions are clamped: negative positions go to the front and
                // positions past the end go to the end. For example, with three rules, position 7
                // inserts at index 3.
                if (position <= 0)
                {
                    ruleIndex = 0;
                    rules.Insert(0, rule);  // добавляем в начало списка
                }
                else if (position >= rules.Count)
                {
                    ruleIndex = rules.Count;
                    rules.Insert(rules.Count, rule);  // добавляем в конец списка
                }
                else
                {
                    ruleIndex = position;
                    rules.Insert(position, rule);
                }
            }
            else                    // Если правил для свойства еще нет
            {
                ruleIndex = 0;
                this.ValidationRules.Add(propertyName,
                    new List<Func<string>>() { rule });     // добавляем список с заданным правилом
            }

            // Выполняем правило и сохраняем результат
            if (ValidationErrors.ContainsKey(propertyName))
            {
                ValidationError error = ValidationErrors[propertyName];
                // Only an insert at or before the failing rule can change the result, since later
                // rules never run while an earlier one fails. For example, with rules A, B, C and
                // B failing at index 1, inserting at 1 runs the new rule; if it fails, it becomes
                // the stored error at index 1.
                if (ruleIndex <= error.RuleIndex)
                {
                    // When an insert lands before the failing rule and the new rule passes, the
                    // stored RuleIndex moves up by one.
                    string description = rule();                // Выполняем новое правило
                    if (!string.IsNullOrEmpty(description))      // Если обнаружили нарушения
                    {
                        error = new ValidationError(description, ruleIndex);
                        ValidationErrors[propertyName] = error;
                        base.NotifyPropertyChanged(propertyName);
                        this.NotifyPropertyChanged(() => this.Error);
                        this.HasValidationErrors = true;
                    }
                    else
                    {
                        error.RuleIndex += 1;
                        ValidationErrors[propertyName] = error;
                    }
                }
            }
            else                                // Если свойство было корректно
            {
                // With no stored error, only the new rule can fail, so it alone is run.
                string description = rule();                // Выполняем новое правило
                if (!string.IsNullOrEmpty(description))      // Если обнаружили нарушения
                {
                    ValidationError error = new ValidationError(description, ruleIndex);
                    ValidationErrors.Add(propertyName, error);
                    base.NotifyPropertyChanged(propertyName);
                    this.NotifyPropertyChanged(() => this.Error);
                    this.HasValidationErrors = true;
                }
            }

        }

        /// <summary>
        /// Uses the same true-means-violation convention as the bool overload of
        /// AddPropertyValidationRule.
        /// </summary>
        protected void InsertPropertyValidationRule(string propertyName, Func<bool> rule, string errorMessage, int position)
        {

            if (!string.IsNullOrEmpty(propertyName) && rule != null)
            {
                this.InsertPropertyValidationRule(propertyName, () =>
                {
                    if (!rule()) return null;
                    return errorMessage;
                }, position);
            }
        }


        protected void InsertPropertyValidationRule<T>(Expression<Func<T>> property, Func<string> rule, int position)
        {
            if (property != null && rule != null)
            {
                this.InsertPropertyValidationRule(this.NameOf<T>(property), rule, position);
            }
        }

        protected void InsertPropertyValidationRule<T>(Expression<Func<T>> property, Func<bool> rule, string errorMessage, int position)
        {
            if (property != null && rule != null)
            {
                this.InsertPropertyValidationRule(
                    this.NameOf<T>(property), 
                    () =>
                    {
                        if (!rule()) return null;
                        return errorMessage;
                    },
                    position);
            }
        }


        /// <summary>
        /// Clears rules and errors and resets HasValidationErrors.
        /// </summary>
        protected void RemoveAllPropertyValidationRules()
        {
            if (this.ValidationRules != null)
            {
                this.ValidationRules.Clear();
            }

            // Error is re-announced after clearing, so anything bound to it sees the empty result.
            this.ValidationErrors.Clear();
            this.NotifyPropertyChanged(() => this.Error);
            this.HasValidationErrors = false;
        }

        /// <summary>
        /// Positions outside 0 to count-1, and unknown properties, are ignored.
        /// </summary>
        protected void RemovePropertyValidationRule(string propertyName, int position)
        {
            if (this.ValidationRules.ContainsKey(propertyName))
            {
                List<Func<string>> rules = this.ValidationRules[propertyName];
                int count = rules.Count;
                if (position >= 0 && position < count)
                {
                    rules.RemoveAt(position);
                    if(rules.Count>0)
                    {
                        if (ValidationErrors.ContainsKey(propertyName))
                        {
                            ValidationError error = ValidationErrors[propertyName];
                            // Removing a rule before the failing one shifts the stored index down
                            // by one. Removing a rule after it changes nothing, because the
                            // failing rule still runs first.
                            if (position < error.RuleIndex)
                            {
                                error.RuleIndex -= 1;
                                ValidationErrors[propertyName] = error;
                                NotifyPropertyChanged(() => Error);
                            }
                            else if (position == error.RuleIndex)
                            {
                                // The failing rule itself was removed, so checking restarts at the
                                // same position, which now holds the next rule; the rules before
                                // it passed. For example, with rules A, B, C and B failing,
                                // removing B re-runs from index 1, which is now C; if C passes,
                                // the error is removed. If B was the last rule, the loop checks
                                // nothing and the error is dropped.
                                ValidateProperty(propertyName, position);
                                base.NotifyPropertyChanged(propertyName);
                            }
                        }
                    }
                    else
                    {
                        // The last rule is gone, so the whole entry and any stored error for the
                        // property are dropped.
                        this.ValidationRules.Remove(propertyName);
                        if (ValidationErrors.ContainsKey(propertyName))
                        {
                            ValidationErrors.Remove(propertyName);
                            base.NotifyPropertyChanged(propertyName);
                            this.NotifyPropertyChanged(() => Error);
                            // HasValidationErrors stays true while any other property still fails.
                            this.HasValidationErrors = ValidationErrors.Count > 0;
                        }
                    }   
                }            
            }
        }

        protected void RemovePropertyValidationRule<T>(Expression<Func<T>> property, int position)
        {
            if (property != null)
            {
                this.RemovePropertyValidationRule(this.NameOf<T>(property), position);
            }
        }

        /// <summary>
        /// Drops every rule and the stored error for one property; an unknown name does nothing.
        /// </summary>
        protected void RemovePropertyValidationRules(string propertyName)
        {
            if (this.ValidationRules.ContainsKey(propertyName))
            {
                this.ValidationRules.Remove(propertyName);
            }

            if (ValidationErrors.ContainsKey(propertyName))
            {
                ValidationErrors.Remove(propertyName);
                this.HasValidationErrors = ValidationErrors.Count > 0;
                NotifyPropertyChanged(() => Error);
            }
        }

        protected void RemovePropertyValidationRules<T>(Expression<Func<T>> property)
        {
            if (property != null)
            {
                this.RemovePropertyValidationRules(this.NameOf<T>(property));
            }
        }

        #endregion

        #region validation

        /// <summary>
        /// Runs a full re-check from the first rule.
        /// </summary>
        protected void ValidateProperty(string propertyName)
        {
            this.ValidateProperty(propertyName, 0);
        }

        protected void ValidateProperty(string propertyName, int startPosition)
        {
            if (this.ValidationRules.ContainsKey(propertyName))
            {
                List<Func<string>> rules = this.ValidationRules[propertyName];
                int count = rules.Count;
                // Scans from startPosition and stops at the first failure, storing that rule's
                // message and index. A startPosition past the end checks nothing.
                for (int i = startPosition; i < count; i++)
                {
                    string description = rules[i]();
                    if (!string.IsNullOrEmpty(description))
                    {
                        ValidationError error = new ValidationError(description, i);
                        // Replaces any earlier error for the property, even one produced by a
                        // different rule index.
                        if (ValidationErrors.ContainsKey(propertyName))
                        {
                            ValidationErrors[propertyName] = error;
                        }
                        else
                        {
                            ValidationErrors.Add(propertyName, error);
                        }

                        this.HasValidationErrors = true;
                        this.NotifyPropertyChanged(() => Error);
                        return;
                    }
                }

                // Every checked rule passed, so any stored error is cleared and
                // HasValidationErrors is recomputed from the remaining properties.
                if (ValidationErrors.ContainsKey(propertyName))
                {
                    ValidationErrors.Remove(propertyName);
                    this.HasValidationErrors = ValidationErrors.Count > 0;
                    this.NotifyPropertyChanged(() => Error);
                }
            }
        }

        protected void ValidateProperty<T>(Expression<Func<T>> property)
        {
            this.ValidateProperty(this.NameOf<T>(property), 0);
        }

        protected void ValidateProperty<T>(Expression<Func<T>> property, int startPosition)
        {
            this.ValidateProperty(this.NameOf<T>(property), startPosition);
        }

        /// <summary>
        /// Re-runs each property's rule list from its start; properties without rules are not
        /// touched.
        /// </summary>
        protected void ValidateAllProperties()
        {
            foreach (string key in this.ValidationRules.Keys)
            {
                this.ValidateProperty(key);
            }
        }

        #endregion

        /// <summary>
        /// Every property change raised through this class is re-validated first, so bound controls
        /// that read the indexer during the event already see the new result. Properties with no
        /// rules pass straight through.
        /// </summary>
        protected override void NotifyPropertyChanged(string propertyName)
        {
            this.ValidateProperty(propertyName);
            base.NotifyPropertyChanged(propertyName);
        }

        #endregion
    }
}
