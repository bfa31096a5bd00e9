// Stand-in for the engine's property inspector that the specification panel (SpecPanelControl.xaml,
// element PropertyGrid) hosts to show the selected node's properties. Plain: it shows nothing.
namespace McSpec
{
    public class SpecPropertyInspector : System.Windows.Controls.Control
    {
        public void Update() { }
        public void Reset() { }
    }
}
