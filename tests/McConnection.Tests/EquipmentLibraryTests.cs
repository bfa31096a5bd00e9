using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pelvira.AplicationServices;
using Xunit;

namespace McConnection.Tests
{
    // EquipmentLibrary's dialog in this process, as the host opens it: the plug-in loaded through the
    // application's loader, the command run by name, the dialog looked at while it is up, then cancelled.
    public class EquipmentLibraryTests
    {
        /// <summary>The dialog's controls that stand side by side, none covering another.</summary>
        private static readonly string[] Apart = { "toolStripTemplateTop", "treeViewTemplate", "tabControlObjects", "labelFind", "textBoxFindTemplate",
            "labelFoundResult", "toolStripFind", "treeViewLibrary", "toolStripBottom", "buttonOk", "buttonCancel" };

        [Fact]
        public void EquipmentLibraryOpensLaidOutAndCancelClosesIt()
        {
            // The host's loader (internal to the API): LoadDLL(path, out assembly) as stubs/Host calls it.
            object loader = typeof(McContext).Assembly.GetType("Pelvira.AssemblyManaging").GetProperty("gpNetLoader").GetValue(null);
            loader.GetType().GetMethod("LoadDLL", new[] { typeof(string), typeof(Assembly).MakeByRefType() })
                .Invoke(loader, new object[] { typeof(McConnection.Main).Assembly.Location, null });

            Form dialog = null;
            Rectangle client = Rectangle.Empty;
            var seen = new Dictionary<string, Rectangle>();
            var unfilled = new List<string>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                dialog = Application.OpenForms.OfType<UniversalObjectTemplateForm>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                timer.Stop();
                client = dialog.ClientRectangle;
                T Get<T>(string name) => (T)typeof(UniversalObjectTemplateForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                // Where a visible control stands in the dialog's client area.
                void Look(string name)
                {
                    var c = Get<Control>(name);
                    Rectangle r = c.Bounds;
                    for (Control p = c.Parent; p != dialog && p != null; p = p.Parent)
                        r.Offset(p.Location);
                    seen[name] = c.Visible ? r : Rectangle.Empty;
                }
                try
                {
                    // The library starts folded the first time (no saved layout yet): its toolbar button unfolds it.
                    if (Get<SplitContainer>("splitContainerProp").Panel2Collapsed)
                        Get<ToolStripButton>("toolStripButtonLibrary").PerformClick();
                    foreach (string name in Apart.Concat(new[] { "tabControlTemplatesMarkers" }))
                        Look(name);
                    Get<TabControl>("tabControlTemplatesMarkers").SelectedTab = Get<TabPage>("tabPageMarkers");
                    Look("treeViewMarker");
                    // The objects tree and the property grids' pages stand in the tab controls only while objects or
                    // templates are checked (none here): each fills its page, below the page's toolbar if any.
                    foreach (string name in new[] { "treeViewObject", "propertyGridConnector", "propertyGridTrace", "propertyGridEquipment" })
                    {
                        var c = Get<Control>(name);
                        if (c.Width < 100 || c.Height < 100 || c.Bottom != c.Parent.ClientSize.Height || c.Right != c.Parent.ClientSize.Width || c.Top != c.Parent.Controls.OfType<ToolStrip>().Sum(t => t.Height))
                            unfilled.Add(name + " " + c.Bounds);
                    }
                }
                finally
                {
                    Get<Button>("buttonCancel").PerformClick();
                }
            };
            timer.Start();
            McContext.ExecuteCommand("EQUIPMENTLIBRARY", false);
            timer.Dispose();

            Assert.NotNull(dialog);
            Assert.False(dialog.Visible);
            // Every control shown, wholly inside the client area; the trees and tab controls big enough to use; none over another.
            Assert.Empty(seen.Where(c => c.Value.IsEmpty || !client.Contains(c.Value)));
            Assert.Empty(seen.Where(c => (c.Key.StartsWith("tree") || c.Key.StartsWith("tab")) && (c.Value.Width < 100 || c.Value.Height < 100)));
            Assert.Empty(from a in Apart from b in Apart where string.CompareOrdinal(a, b) < 0 && seen[a].IntersectsWith(seen[b]) select a + " / " + b);
            Assert.Empty(unfilled);
        }

        [Fact]
        public void AttributeLibraryEditorListsTheLibraryOfTheTemplateDialog()
        {
            object loader = typeof(McContext).Assembly.GetType("Pelvira.AssemblyManaging").GetProperty("gpNetLoader").GetValue(null);
            loader.GetType().GetMethod("LoadDLL", new[] { typeof(string), typeof(Assembly).MakeByRefType() })
                .Invoke(loader, new object[] { typeof(McConnection.Main).Assembly.Location, null });

            List<string> Texts(TreeNodeCollection nodes) => nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n.Text }.Concat(Texts(n.Nodes))).ToList();
            T Get<T>(Form form, string name) => (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            List<string> library = null, edited = null;
            // The editor is modal over the dialog, and Mono runs no timer's Tick inside its own: a second timer watches it.
            var timer = new Timer { Interval = 100 };
            var editorTimer = new Timer { Interval = 100 };
            editorTimer.Tick += (s, e) =>
            {
                var editor = Application.OpenForms.OfType<DynPropLibraryForm>().FirstOrDefault(f => f.Visible);
                if (editor == null) return;
                editorTimer.Stop();
                try { edited = Texts(Get<TreeView>(editor, "treeViewLibrary").Nodes); }
                finally { Get<Button>(editor, "buttonCancel").PerformClick(); }
            };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<UniversalObjectTemplateForm>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                timer.Stop();
                try
                {
                    library = Texts(Get<TreeView>(dialog, "treeViewLibrary").Nodes);
                    editorTimer.Start();
                    Get<ToolStripButton>(dialog, "toolStripButtonEditLibrary").PerformClick();
                }
                finally { Get<Button>(dialog, "buttonCancel").PerformClick(); }
            };
            timer.Start();
            McContext.ExecuteCommand("EQUIPMENTLIBRARY", false);
            timer.Dispose();
            editorTimer.Dispose();

            // Its groups and properties, each made a property source of its own, as the template dialog lists them.
            Assert.True(library.Count > 1);
            Assert.Equal(library, edited);
        }
    }
}
