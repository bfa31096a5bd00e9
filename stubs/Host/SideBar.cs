// Stand-in for the application's side bar (the project manager's bar that plug-ins put their tabs on):
// made once the plug-ins are loaded, where there is a screen, with CustomEventEnum.SidebarCreated raised;
// each sub-window set on it shows its control in a palette window of its own (stubs/Native/041's
// PaletteSetWindow), titled with the sub-window's name, and shows the active document's project (UpdateProject).
using System;
using System.Windows.Forms;
using HostMgd.Windows;
using Pelvira.AplicationServices;
using Pelvira.Projects;

namespace Host
{
    internal static class SideBar
    {
        internal static void Create()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            McProjectManager.SideBar = new McProjectCtrl();
            McProjectCtrl.ShowSubWindow = (name, window) =>
            {
                var set = new PaletteSet(name);
                set.Add(name, Control.FromHandle(window.GetHandle()));
                set.Visible = true;
                window.UpdateProject();
            };
            GlobalEvents.FireCustomEvent(CustomEventEventArgs.CustomEventEnum.SidebarCreated);
        }
    }
}
