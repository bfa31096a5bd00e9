using System;
using System.Windows;
using System.Windows.Markup;
using Pelvira.Wpf.Extensions;

namespace Pelvira.Wpf.MarkupExtensions
{
    /// <summary>
    /// Extends functionality of <see cref="StaticResourceExtension"/>. Allows load multiple styles into single style.
    /// </summary>
    [MarkupExtensionReturnType(typeof(Style))]
    public class MultiStyleExtension : MarkupExtension
    {
        #region MultiStyleExtension Members
        /// <summary>
        /// Allows load multiple styles into single style.
        /// </summary>
        /// <param name="inputResourceKeys">A string object containing the resource keys of the resources to get. The keys are separated by spaces.</param>
        public MultiStyleExtension(string inputResourceKeys)
        {
            // The keys are split on spaces only, and empty entries are dropped. Example: "A  B"
            // gives the keys "A" and "B".
            if (inputResourceKeys == null)
            {
                throw new ArgumentNullException(nameof(inputResourceKeys));
            }
            resourceKeys = inputResourceKeys.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A string made only of spaces leaves no keys and is rejected here.
            if (resourceKeys.Length == 0)
            {
                throw new ArgumentException("No input resource keys specified.");
            }
        }

        private string[] resourceKeys = null;

        /// <summary>One style made of the styles found under the keys, later keys winning.</summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            Style resultStyle = new Style();
            foreach (string currentResourceKey in resourceKeys)
            {
                Style currentStyle = new StaticResourceExtension(currentResourceKey).ProvideValue(serviceProvider) as Style;
                if (currentStyle == null)
                    throw new InvalidOperationException("Could not find style with resource key " + currentResourceKey + ".");
                resultStyle.Merge(currentStyle);
            }
            return resultStyle;
        }
        #endregion
    }
}
