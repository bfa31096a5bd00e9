/*
 * Code-behind for the CommonResources resource dictionary. The class adds no members, and its
 * constructor does nothing.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using MediaColor = System.Windows.Media.Color;
using DrawingColor = System.Drawing.Color;
using System.Windows.Controls;
using VelleVel.Resources;

namespace VelleVel.Views
{
    public partial class CommonResources : ResourceDictionary
    {
        public CommonResources()
        {
        }
    }
}
