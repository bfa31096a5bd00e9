/*
 * Looks up localized text from the Strings resources using Strings.Culture and passes it as the
 * text of display-name and category attributes. Lookups that throw yield an empty string, which
 * becomes the attribute text.
 */
using NetGeomExt.Resources;
using System;
using System.ComponentModel;
using System.Text;

namespace NetGeomExt.Attributes
{
    static class ResourceManagerHelper
    {
        public static string GetString(string resourceName)
        {
            try
            {
                // A name with no matching resource returns null from ResourceManager.GetString
                // rather than throwing, so null can reach the attribute.
                return Strings.ResourceManager.GetString(resourceName, Strings.Culture);
            }
            catch (ArgumentNullException)
            {
                return string.Empty;
            }
            catch (InvalidOperationException)
            {
                return string.Empty;
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                // Raised when no resources are found for the culture or its fallbacks.
                return string.Empty;
            }

        }
    }

    /// <summary>
    /// Интеграция названий ресурсов с синтаксисом языкового 
    /// стандарта .resx и их локализации.
    /// </summary>
    class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// The lookup runs when the attribute instance is created, so the text follows
        /// Strings.Culture at that moment.
        /// </summary>
        public LocalizedDisplayNameAttribute(string resourceName)
            : base(ResourceManagerHelper.GetString(resourceName))
        {
        }
    }

    /// <summary>
    /// Интеграция названий ресурсов с синтаксисом языкового 
    /// стандарта .resx и их локализации.
    /// </summary>
    class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute(string resourceName)
            : base(ResourceManagerHelper.GetString(resourceName))
        {
        }
    }
}
