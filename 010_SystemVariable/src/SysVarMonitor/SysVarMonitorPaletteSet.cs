using HostMgd.ApplicationServices;
using HostMgd.Windows;
using SystemVariable;
using Application = HostMgd.ApplicationServices.Application;

namespace SysVarMonitor
{
    /// <summary>
    /// The monitor palette: a ControlPanel over every system variable of the application. Values
    /// edited in the panel are written through the Handler, and changes made anywhere in the
    /// application are shown and tracked.
    /// </summary>
    public class SysVarMonitorPaletteSet : PaletteSet
    {
        private readonly Handler handler;
        private readonly ControlPanel controlPanel;

        public SysVarMonitorPaletteSet() : base(SysVarMonitor.PaletteName)
        {
            handler = new Handler();
            handler.StatusChanged += handler_StatusChanged;

            controlPanel = new ControlPanel();
            controlPanel.UpdateLocalization();
            controlPanel.UpdateColors();
            controlPanel.DataChanged += controlPanel_DataChanged;
            controlPanel.LoadData(handler.GetDataArray);
            controlPanel.Enabled = true;
            Add(SysVarMonitor.PaletteName, controlPanel);

            Application.SystemVariableChanged += Application_SystemVariableChanged;
        }

        /// <summary>The panel the palette shows.</summary>
        public ControlPanel ControlPanel
        {
            get { return controlPanel; }
        }

        /// <summary>
        /// A value edited in the panel: written to the variable; a refused value is reported and
        /// the panel keeps the variable's value.
        /// </summary>
        private void controlPanel_DataChanged(object sender, SystemVariable.EventArgs.ValueChanged e)
        {
            string message = handler.SetValue(e.Name, e.Value);
            e.isChanged = message == "";
            if (!e.isChanged)
                Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + message);
            controlPanel.LoadData(handler.GetData(e.Name));
        }

        /// <summary>A variable changed in the application: its tracking marks and its line are brought up to date.</summary>
        private void Application_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            handler.WasChangedExternally(e.Name);
            controlPanel.LoadData(handler.GetData(e.Name));
        }

        /// <summary>Pin, hide or track status changed, possibly from the tracking timer's thread.</summary>
        private void handler_StatusChanged(object sender, SystemVariable.EventArgs.StatusChanged e)
        {
            if (controlPanel.InvokeRequired)
                controlPanel.BeginInvoke((System.Action)(() => controlPanel.LoadData(handler.GetData(e.Name))));
            else
                controlPanel.LoadData(handler.GetData(e.Name));
        }
    }
}
