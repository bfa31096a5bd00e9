/*
 * A tile showing a Separator loaded from the spacer_template resource.
 */
using System.Windows;
using System.Windows.Controls;

namespace HostMgd.DCL
{
    public class spacer: tile
    {
        public spacer()
        {
             Content = Templates.CreateFromTemplate<Separator>("spacer_template");
        }
    }
}
