using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Pelvira.Wpf.Media;

namespace Pelvira.Wpf.MarkupExtensions
{
    /// <summary>
    /// Allows bind any dependency property of the framework component to the special property of the <see cref="ThemeProvider"/> object.
    /// </summary>
    [MarkupExtensionReturnType(typeof(object))]
    public class ThemeProviderExtension : Binding
    {
        #region ThemeProviderExtension Members
        /// <summary>
        /// Allows bind dependency property to any theme property with the automatic search.
        /// </summary>
        public ThemeProviderExtension()
        {
            // The source is always the current theme provider. The binding is one-way, so themed
            // values never write back to the provider.
            Mode = BindingMode.OneWay;
            Source = ThemeProvider.Current;
            // Setting ObjectID runs its setter. With Undefined, Path is set only if the provider
            // returns a name for it.
            ObjectID = ThemeObjectID.Undefined;
        } // ThemeProviderExtension::ThemeProviderExtension()

        /// <summary>
        /// Allows bind dependency property directly to special theme property.
        /// </summary>
        /// <param name="path">The path to binding source property in common markup notation.</param>
        public ThemeProviderExtension(string path)
            : base(path)
        {
            Mode = BindingMode.OneWay;
            // ObjectID is left at its default value here, so Path comes only from the string
            // given.
            Source = ThemeProvider.Current;
        } // ThemeProviderExtension::ThemeProviderExtension(string)

        /// <summary>
        /// Allows bind dependency property directly to special theme property.
        /// </summary>
        /// <param name="themeObjectId">Identifier of the theme property to bind.</param>
        public ThemeProviderExtension(ThemeObjectID themeObjectId)
        {
            Mode = BindingMode.OneWay;
            Source = ThemeProvider.Current;
            ObjectID = themeObjectId;
        } // ThemeProviderExtension::ThemeProviderExtension(ThemeObjectID)

        /// <summary>
        /// Gets or sets the identifier of the target theme property.
        /// </summary>
        [ConstructorArgument("themeObjectId")]
        public ThemeObjectID ObjectID
        {
            // The setter derives Path from the identifier; when no property name is found, the
            // previous Path stays in place.
            get { return _themeObjectID; }
            set
            {
                _themeObjectID = value;
                var propertyName = ThemeProvider.GetPropertyName(_themeObjectID);
                if (!string.IsNullOrEmpty(propertyName))
                    Path = new PropertyPath(propertyName);
            }
        } // ThemeProviderExtension::ObjectID

        private ThemeObjectID _themeObjectID;
        #endregion
    } // ThemeProviderExtension
} // Pelvira.Wpf::MarkupExtensions
