using Pelvira;
using Pelvira.Runtime;
using Pelvira.Wpf.Controls.Common;
using Pelvira.Wpf.Controls.DocumentManager;
using Pelvira.Wpf.Controls.General;
using Pelvira.Wpf.Controls.PropertyGrid.Editors;
using Pelvira.Wpf.Controls.PropertyGrid.PropertyGridUtilities;
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls.PropertyGrid
{
}
