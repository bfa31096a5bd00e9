using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Symbols.Specification;
using Xunit;

namespace McSpec.Tests
{
    public class McSpecTests
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));

        /// <summary>A specification object added to the active document, under the given parent: its id.</summary>
        private static McObjectId Add(McObjectId parent)
        {
            var obj = (McSpecificationObject)McObjectManager.Create(McSpecificationObject.TypeID);
            obj.Set_ParentSpecObject(parent);
            Assert.True(McObjectManager.Add2Document(obj.DbObject));
            return obj.DbObject.ID;
        }

        [Fact]
        public void TreeOfTheDocumentsAssemblyUnitsFollowsTheParentLinks()
        {
            // The plug-in loaded as the host loads it (CNetLoader, which also installs the object gate).
            object loader = typeof(McObject).Assembly.GetType("Pelvira.AssemblyManaging").GetProperty("gpNetLoader").GetValue(null);
            loader.GetType().GetMethod("LoadDLL", new[] { typeof(string) }).Invoke(loader, new object[] { typeof(SpecObjectTreeNode).Assembly.Location });
            McDocumentsManager.CreateDocument();
            McObjectId head = Add(McObjectId.Null);
            McObjectId unit = Add(head);
            McObjectId part = Add(unit);
            // A parent that is not in the document: the object stands at the top.
            McObjectId orphan = Add(new McObjectId(Guid.NewGuid()));

            // Internal: the panel's view models call it.
            var roots = (List<SpecObjectTreeNode>)typeof(SpecObjectTreeNode).GetMethod("GetSpecObjectsTree", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            Assert.Equal(new[] { head, orphan }.OrderBy(i => i.ToString()), roots.Select(n => n.SpecObjID).OrderBy(i => i.ToString()));
            SpecObjectTreeNode top = roots.Single(n => n.SpecObjID == head);
            Assert.Equal(unit, top.GetChildren().Single().SpecObjID);
            Assert.Empty(top.Find(part).GetChildren());
        }

        [Fact]
        public void NodeOfNoObjectIsNotAdded()
        {
            var node = new SpecObjectTreeNode(new McObjectId(Guid.NewGuid()));

            Assert.False(node.AddChildSpecObj(new SpecObjectTreeNode(McObjectId.Null)));
            Assert.False(node.AddChildSpecObj(null));
            Assert.Empty(node.GetChildren());
        }

        [Fact]
        public void HostLoadsThePlugIn()
        {
            string cfg = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).Name;
            string dll = Path.Combine(Root, "008_McSpec/bin/" + cfg + "/McSpec.dll");
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Root, "stubs/Host/bin/" + cfg + "/Host.exe") + "\" \"" + dll + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
            };
            using (Process p = Process.Start(info))
            {
                p.StandardInput.Write("QUIT\n");
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                Assert.DoesNotContain("Cannot load", output);
                Assert.StartsWith("Command: ", output);
            }
        }
    }
}
