using System.Windows;
using Pelvira.Wpf.Controls.PropertyGrid.Editors;
using Pelvira.Runtime;
using System.Windows.Controls;
using Pelvira.Units;
using Pelvira.Wpf.Controls.Common;
using Pelvira.Wpf.Controls.PropertyGrid.PropertyGridUtilities;
using System.Runtime.CompilerServices;

namespace Pelvira.Wpf.Controls.PropertyGrid
{
    public interface ISupportRenaming
    {
        bool CanBeRenamed { get; }
        bool SetDisplayName(object component, string displayName);
    }

    public interface IDifferentValuesPropertyDescriptor
    {
        /// <summary>
        /// Reports whether the selected objects hold different values for this property.
        /// </summary>
        bool IsValuesDifferent();
    }

}
