using System.Windows.Data;

namespace Pelvira.Wpf.MarkupExtensions
{
    /// <summary>
    /// Allows create custom binding with all supported validation methods.
    /// </summary>
    public class ValidatingBindingExtension : Binding
    {
        #region ValidatingBindingExtension Members
        /// <summary>
        /// Initializes an instance of <see cref="ValidatingBindingExtension"/> with default settings of binding properties.
        /// </summary>
        public ValidatingBindingExtension()
        {
            // Turns on reporting of IDataErrorInfo errors and of exceptions thrown during source
            // updates, and raises Validation.Error events for them.
            NotifyOnValidationError = true;
            ValidatesOnDataErrors = true;
            ValidatesOnExceptions = true;
        }

        /// <summary>
        /// Initializes an instance of <see cref="ValidatingBindingExtension"/>
        /// with specified <paramref name="path"/> and default settings of binding properties.
        /// </summary>
        /// <param name="path">The path to binding source property.</param>
        public ValidatingBindingExtension(string path)
            : base(path)
        {
            NotifyOnValidationError = true;
            ValidatesOnDataErrors = true;
            ValidatesOnExceptions = true;
        }
        #endregion
    }
}
