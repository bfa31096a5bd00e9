/*
 * Tests of the specification plug-in run in the test process against a new document each: Start
 * registers SpecProjectAction and creates the document, and Add puts specification objects into it
 * under a chosen parent. The tests then call SpecRoot's command entry points and read back
 * records, the object tree, the active unit, leaders and format bindings. Tree reaches the
 * internal GetSpecObjectsTree by reflection. The last test loads the plug-in in the host process
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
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
            // The parent is set before the object goes into the document, and Add2Document must
            // return true. McObjectId.Null as the parent gives a top-level unit in the tree.
            var obj = (McSpecificationObject)McObjectManager.Create(McSpecificationObject.TypeID);
            obj.Set_ParentSpecObject(parent);
            Assert.True(McObjectManager.Add2Document(obj.DbObject));
            return obj.DbObject.ID;
        }

        /// <summary>
        /// A new document, with the plug-in's command SpecProjectAction registered as the host's loader
        /// registers it. (Loading the whole assembly in the test process would make Mono look up its WPF
        /// types, which it cannot load; HostLoadsThePlugIn loads it in the host.)
        /// </summary>
        private static void Start()
        {
            // Installs the object gate, as the host's start does.
            typeof(McObject).Assembly.GetType("Pelvira.AssemblyManaging").GetProperty("gpNetLoader").GetValue(null);
            // Every test calls Start, so each test registers the command again and gets a new
            // document of its own.
            McContext.RegisterCommand("SpecProjectAction", SpecRoot.SpecCommand, null, null, CommandFlags.Session);
            McDocumentsManager.CreateDocument();
        }

        [Fact]
        public void EmptyHeadAssemblyUnitIsCreated()
        {
            Start();
            // What the panel's CmdCreateEmptyHeadAU asks for (its CommandItem base holds WPF types Mono cannot load).
            SpecRoot.ExecuteCommand(eSpecCommand.eCmd_Create_EmptyHeadAU);

            // Single fails unless the tree has exactly one top node after the command, and that
            // node's id must resolve to a specification object.
            Assert.IsType<McSpecificationObject>(Tree().Single().SpecObjID.GetObject());
        }

        [Fact]
        public void RecordDataIsSetOnlyOnARecordThatStands()
        {
            Start();
            McObjectId head = Add(McObjectId.Null);
            McSpecification spec = ((McSpecificationObject)head.GetObject()).getSpecification();
            // CreateRecord returns the new record's id, so rec + 1 names a record that was never
            // created.
            int rec = spec.CreateRecord(-1);

            SpecRoot.ExecuteCommand_SetSpecData(head, rec, SpecStandartFields.eDesignation, "A-1");
            SpecRoot.ExecuteCommand_SetSpecData(head, rec + 1, SpecStandartFields.eDesignation, "A-2");

            Assert.Equal("A-1", spec.GetRecordData(rec, (int)SpecStandartFields.eDesignation));
            // The call for rec + 1 stores nothing and adds no record, so there is still exactly
            // one record.
            Assert.Single(spec.GetAllRecords());
        }

        [Fact]
        public void ImplementationRecordsAreThoseOfTheImplementation()
        {
            Start();
            McSpecification spec = ((McSpecificationObject)Add(McObjectId.Null).GetObject()).getSpecification();
            int first = spec.CreateRecord(-1), second = spec.CreateRecord(-1);
            spec.SetRecordData(first, (int)SpecStandartFields.SpecFieldImpl, 1);
            spec.SetRecordData(second, (int)SpecStandartFields.SpecFieldImpl, 2);

            // GetImplRecords returns lists of records that are flattened here; only the record
            // whose implementation field is 1 may appear.
            Assert.Equal(new[] { first }, McSpecHelper.GetImplRecords(spec, 1).Values.SelectMany(l => l).Select(r => r.GetUID()));
        }

        /// <summary>The document's tree of specification objects (internal: the panel's view models call it).</summary>
        private static List<SpecObjectTreeNode> Tree() => (List<SpecObjectTreeNode>)typeof(SpecObjectTreeNode).GetMethod("GetSpecObjectsTree", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

        private static List<McObjectId> SpecObjectTreeNode_Roots() => Tree().Select(n => n.SpecObjID).ToList();

        [Fact]
        public void TreeOfTheDocumentsAssemblyUnitsFollowsTheParentLinks()
        {
            Start();
            McObjectId head = Add(McObjectId.Null);
            McObjectId unit = Add(head);
            McObjectId part = Add(unit);
            // A parent that is not in the document: the object stands at the top.
            McObjectId orphan = Add(new McObjectId(Guid.NewGuid()));

            // The top-level ids are compared after sorting by their string form, so the order of
            // the tree is not tested; the orphan stands beside head.
            var roots = Tree();

            Assert.Equal(new[] { head, orphan }.OrderBy(i => i.ToString()), roots.Select(n => n.SpecObjID).OrderBy(i => i.ToString()));
            SpecObjectTreeNode top = roots.Single(n => n.SpecObjID == head);
            Assert.Equal(unit, top.GetChildren().Single().SpecObjID);
            // Find reaches part two levels down, under unit, and part has no children of its own.
            Assert.Empty(top.Find(part).GetChildren());
        }

        [Fact]
        public void NodeOfNoObjectIsNotAdded()
        {
            var node = new SpecObjectTreeNode(new McObjectId(Guid.NewGuid()));

            // Neither a node for McObjectId.Null nor null itself is accepted: both calls return
            // false and the node stays without children.
            Assert.False(node.AddChildSpecObj(new SpecObjectTreeNode(McObjectId.Null)));
            Assert.False(node.AddChildSpecObj(null));
            Assert.Empty(node.GetChildren());
        }

        private static McSpecificationObject Obj(McObjectId id) => (McSpecificationObject)id.GetObject();

        /// <summary>A head assembly unit with one record, and the assembly unit standing in that record.</summary>
        private static McObjectId HeadWithUnit(out McObjectId unit, out int rec)
        {
            McObjectId head = Add(McObjectId.Null);
            // The record is created in head's specification before unit is added under head; unit
            // is then tied to that record, and the out values hand both to the caller.
            rec = Obj(head).getSpecification().CreateRecord(-1);
            unit = Add(head);
            Obj(unit).Set_RecordID_InParentSpec(rec);
            return head;
        }

        [Fact]
        public void SetActiveLeavesOneActiveAssemblyUnit()
        {
            Start();
            McObjectId a = Add(McObjectId.Null), b = Add(McObjectId.Null);

            SpecRoot.ExecuteCommand(eSpecCommand.eCmd_SetActive, a);
            SpecRoot.ExecuteCommand(eSpecCommand.eCmd_SetActive, b);

            // Activating b after a moves the active unit to b, and a reports that it is no longer
            // active.
            Assert.Equal(b, SpecRoot.GetActiveAssemblyUnit().ID);
            Assert.False(Obj(a).Get_IsActive());
        }

        [Fact]
        public void AssemblyUnitDataStandsInItsRecord()
        {
            Start();
            McObjectId head = HeadWithUnit(out McObjectId unit, out int rec);

            SpecRoot.ExecuteCommand_SetAssemblyUnitData(unit, SpecStandartFields.eDesignation, "AU-1");

            // Data set through the unit is stored in head's specification, in record rec.
            Assert.Equal("AU-1", Obj(head).getSpecification().GetRecordData(rec, (int)SpecStandartFields.eDesignation));
        }

        [Fact]
        public void PositionLeaderAndAssemblyUnitGoWithTheirRecord()
        {
            Start();
            McObjectId head = HeadWithUnit(out McObjectId unit, out int rec);
            SpecRoot.ExecuteCommand(eSpecCommand.eCmd_CreatePosition, head, rec);
            // Creating a position for rec gives exactly one leader for that record, and the leader
            // points back to head.
            McObjectId leader = McSpecHelper.GetRecLeaders(Obj(head).getSpecification(), rec).Single().idLeader;
            Assert.Equal(head, ((McSpecLeader)leader.GetObject()).GetSpecObjectID());

            SpecRoot.ExecuteCommand(eSpecCommand.eCmd_Delete, head, rec);

            // Deleting with a record id removes only that record, but the unit and the leader tied
            // to it go as well: GetObject returns null for each.
            Assert.Empty(Obj(head).getSpecification().GetAllRecords());
            Assert.Null(unit.GetObject());
            Assert.Null(leader.GetObject());
        }

        [Fact]
        public void DeletingAnAssemblyUnitDeletesTheUnitsOfItsRecords()
        {
            Start();
            McObjectId head = HeadWithUnit(out McObjectId unit, out _);

            // Deleting with no record id removes head itself together with the unit standing in
            // one of its records.
            SpecRoot.ExecuteCommand(eSpecCommand.eCmd_Delete, head);

            Assert.Null(head.GetObject());
            Assert.Null(unit.GetObject());
        }

        [Fact]
        public void FormatIsCreatedUnboundAndBoundAgain()
        {
            Start();
            McObjectId head = Add(McObjectId.Null);

            // The created format is bound to head at once; unbinding clears the id, and binding
            // again takes the selected format, so the same id comes back.
            SpecRoot.ExecuteCommand(eSpecCommand.eCmdCreateFormat, head);
            McObjectId format = Obj(head).Get_FormatID();
            Assert.IsType<Pelvira.Symbols.McFormat>(format.GetObject());
            SpecRoot.ExecuteCommand(eSpecCommand.eCmdUnbindFormat, head);
            Assert.True(Obj(head).Get_FormatID().IsNull);
            // Binding takes the format selected in the drawing.
            McObjectManager.SelectionSet.SetSelection(format);
            SpecRoot.ExecuteCommand(eSpecCommand.eCmdBindFormat, head);

            Assert.Equal(format, Obj(head).Get_FormatID());
        }

        [Fact]
        public void SelectionThatIsNoFormatIsNotBound()
        {
            Start();
            McObjectId head = Add(McObjectId.Null);
            // The selection holds head itself, which is no format, so binding leaves the format id
            // null.
            McObjectManager.SelectionSet.SetSelection(head);

            SpecRoot.ExecuteCommand(eSpecCommand.eCmdBindFormat, head);

            Assert.True(Obj(head).Get_FormatID().IsNull);
        }

        [Fact]
        public void FormatBoundToAnAssemblyUnitIsNotBoundToAnother()
        {
            Start();
            McObjectId first = Add(McObjectId.Null), second = Add(McObjectId.Null);
            SpecRoot.ExecuteCommand(eSpecCommand.eCmdCreateFormat, first);
            McObjectManager.SelectionSet.SetSelection(Obj(first).Get_FormatID());

            // The selected format already belongs to first, so second stays unbound.
            SpecRoot.ExecuteCommand(eSpecCommand.eCmdBindFormat, second);

            Assert.True(Obj(second).Get_FormatID().IsNull);
        }

        [Fact]
        public void HostLoadsThePlugInAndRegistersItsCommand()
        {
            // The panel's actions all run through this command; with none asked for it does nothing.
            string output = HostProcess.Run("SpecProjectAction\n", null, HostProcess.Bin("008_McSpec", "McSpec.dll"));
            // The output must begin with the prompt and contain no load failure, no
            // unknown-command reply and no "error".
            Assert.DoesNotContain("Cannot load", output);
            Assert.StartsWith("Command: ", output);
            Assert.DoesNotContain("Unknown command", output);
            Assert.DoesNotContain("error", output);
        }
    }
}
