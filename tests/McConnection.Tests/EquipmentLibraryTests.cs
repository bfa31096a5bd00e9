using System.Collections.Generic;
using System.Drawing;
using System.Linq;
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
            McConnectionTests.Load();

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
                T Get<T>(string name) => McConnectionTests.Field<T>(dialog, name);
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
            McConnectionTests.Load();

            List<string> Texts(TreeNodeCollection nodes) => nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n.Text }.Concat(Texts(n.Nodes))).ToList();
            List<string> library = null, edited = null;
            // The editor is modal over the dialog, and Mono runs no timer's Tick inside its own: a second timer watches it.
            var timer = new Timer { Interval = 100 };
            var editorTimer = new Timer { Interval = 100 };
            editorTimer.Tick += (s, e) =>
            {
                var editor = Application.OpenForms.OfType<DynPropLibraryForm>().FirstOrDefault(f => f.Visible);
                if (editor == null) return;
                editorTimer.Stop();
                try { edited = Texts(McConnectionTests.Field<TreeView>(editor, "treeViewLibrary").Nodes); }
                finally { McConnectionTests.Field<Button>(editor, "buttonCancel").PerformClick(); }
            };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<UniversalObjectTemplateForm>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                timer.Stop();
                try
                {
                    library = Texts(McConnectionTests.Field<TreeView>(dialog, "treeViewLibrary").Nodes);
                    editorTimer.Start();
                    McConnectionTests.Field<ToolStripButton>(dialog, "toolStripButtonEditLibrary").PerformClick();
                }
                finally { McConnectionTests.Field<Button>(dialog, "buttonCancel").PerformClick(); }
            };
            timer.Start();
            McContext.ExecuteCommand("EQUIPMENTLIBRARY", false);
            timer.Dispose();
            editorTimer.Dispose();

            // Its groups and properties, each made a property source of its own, as the template dialog lists them.
            Assert.True(library.Count > 1);
            Assert.Equal(library, edited);
        }

        [Fact]
        public void PastingAnAttributeErasedAfterItsCopyLeavesTheEditorUp()
        {
            McConnectionTests.Load();

            System.Exception failure = null;
            bool pasted = false;
            var timer = new Timer { Interval = 100 };
            var editorTimer = new Timer { Interval = 100 };
            editorTimer.Tick += (s, e) =>
            {
                var editor = Application.OpenForms.OfType<DynPropLibraryForm>().FirstOrDefault(f => f.Visible);
                if (editor == null) return;
                editorTimer.Stop();
                try
                {
                    var tree = McConnectionTests.Field<McTreeViewEx>(editor, "treeViewLibrary");
                    void Invoke(string handler, params object[] args) => editor.GetType().GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(editor, args);
                    // A property copied with Ctrl+C, erased, then pasted with Ctrl+V.
                    tree.SelectedNode = tree.Nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => n.Nodes.Cast<System.Windows.Forms.TreeNode>()).First(n => n.Nodes.Count == 0);
                    Invoke("treeViewLibrary_KeyDown", tree, new KeyEventArgs(Keys.C | Keys.Control));
                    Invoke("toolStripButtonEraseSelected_Click", null, System.EventArgs.Empty);
                    Invoke("treeViewLibrary_KeyDown", tree, new KeyEventArgs(Keys.V | Keys.Control));
                    pasted = true;
                }
                catch (System.Exception ex) { failure = ex; }
                finally { McConnectionTests.Field<Button>(editor, "buttonCancel").PerformClick(); }
            };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<UniversalObjectTemplateForm>().FirstOrDefault(f => f.Visible);
                if (dialog == null) return;
                timer.Stop();
                try
                {
                    editorTimer.Start();
                    McConnectionTests.Field<ToolStripButton>(dialog, "toolStripButtonEditLibrary").PerformClick();
                }
                finally { McConnectionTests.Field<Button>(dialog, "buttonCancel").PerformClick(); }
            };
            timer.Start();
            McContext.ExecuteCommand("EQUIPMENTLIBRARY", false);
            timer.Dispose();
            editorTimer.Dispose();

            Assert.Null(failure);
            Assert.True(pasted);
        }
    }
}
