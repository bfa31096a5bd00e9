/*
 * Exercises the VelleVel sheet-metal plug-in through its public entry points and, mostly by
 * reflection, through its private build, selection and key-packing steps. One test runs the
 * plug-in inside a separate host process driven by scripted console input; the rest call its types
 * in-process. Tests that change shared static state (Console.Out, Application.Idle,
 * SmGlobals.GRIP_POINTS_ON_FEATURES) put it back in finally blocks so later tests see the original
 * values. Private members and types are looked up by name, so renaming one makes its test fail at
 * run time on a null lookup rather than at compile time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pelvira.AplicationServices;
using Xunit;

namespace VelleVel.Tests
{
    public class VelleVelTests
    {
        /// <summary>
        /// Twenty command names the plug-in must register; they are compared case-insensitively
        /// with the registry, so their case here does not matter.
        /// </summary>
        private static readonly string[] FeatureCommands =
        {
            "smbead", "smbend", "smcorner", "smcreate", "smedge", "smhole", "smjalousie", "smjog", "smjointbend", "smoverseg",
            "smplate", "smflatten", "smrib", "smshell", "smruledshell", "smstamp", "smunbend", "smflanging", "smcurling", "smjumper",
        };

        [Fact]
        public void HostLoadsThePlugInAndRunsItsTestCommand()
        {
            // smtest asks for profile zones until its menu item Finish is typed; smdebug asks twice.
            string output = HostProcess.Run("smtest\nFinish\nsmdebug\n\n\n", null, HostProcess.Bin("012_VelleVel", "VelleVel.dll"));
            // The host's console output is checked as plain text: any load failure, unknown
            // command or error line fails the test, and the prompt text proves smtest really ran.
            Assert.DoesNotContain("Cannot load", output);
            Assert.DoesNotContain("Unknown command", output);
            Assert.DoesNotContain("; error", output);
            Assert.Contains("Укажите зоны профиля", output);
        }

        [Fact]
        public void FeatureCommandsAreRegisteredAndRefusedWithoutTheLicence()
        {
            new Initializator().Initialize();
            // Except leaves only the names the registry lacks, so an empty result means all twenty
            // are registered; extra or duplicate registry entries do not matter.
            Assert.Empty(FeatureCommands.Except(McContext.GetCommandNames(), StringComparer.OrdinalIgnoreCase));

            // The licence check shows its message box: it is answered and its text kept.
            var messages = new List<string>();
            EventHandler idle = (s, e) =>
            {
                // The licence box is modal, so it is found on Idle among the open forms by its
                // type name; LastOrDefault takes the most recently opened visible one.
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().Name.Contains("MessageBox"));
                if (box == null) return;
                // The text sits in a private field; if the field is absent, ?. adds null and the
                // Equal check below fails.
                messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box));
                // Setting DialogResult closes the modal box, which lets ExecuteCommand return.
                box.DialogResult = DialogResult.OK;
            };
            TextWriter old = Console.Out;
            var text = new StringWriter();
            Application.Idle += idle;
            Console.SetOut(text);
            try { McContext.ExecuteCommand("SMCREATE", false); }
            finally { Console.SetOut(old); Application.Idle -= idle; }

            // Exactly one box must have appeared, and it must carry the licence resource text.
            Assert.Equal(new[] { Resources.Strings.NoLicForSM }, messages);
            Assert.Contains("3D: E_ACCESSDENIED", text.ToString());
        }

        [Fact]
        public void JogHeightStaysAsEnteredOverRebuilds()
        {
            // Each build converts the outside height (20 over a 2 thick sheet) to the jog's 22; the entered 20 stays.
            var jog = new SmJog { HeightType = Pelvira.Mc3D.SheetSolidHeightType.Outside, Elevation = 20 };
            // Calling twice matters: if the converted 22 were written back to Elevation, the
            // second call would give 24 and Elevation would read 22.
            MethodInfo calculateHeight = typeof(SmJog).GetMethod("CalculateHeight", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.Equal(22.0, calculateHeight.Invoke(jog, new object[] { 2.0 }));
            Assert.Equal(22.0, calculateHeight.Invoke(jog, new object[] { 2.0 }));
            Assert.Equal(20.0, jog.Elevation);
        }

        [Fact]
        public void JalousieWithoutItsSketchFailsWithAnErrorStatus()
        {
            // No sketch is set, as when its sketch was deleted: the build reports no profile, it does not throw.
            Type jalousie = typeof(SmJog).Assembly.GetType("VelleVel.SmJalousie");
            MethodInfo buildSolid = jalousie.GetMethod("BuildSolid", BindingFlags.Instance | BindingFlags.NonPublic);
            // The four null arguments give BuildSolid nothing to work with; the expected result is
            // a status value, not an exception.
            Assert.Equal(BelneNor.MbResultType.VariableCreationError, buildSolid.Invoke(Activator.CreateInstance(jalousie), new object[4]));
        }

        [Fact]
        public void JumperRefusesAFirstPickThatIsNoSheetEdge()
        {
            // With no edge picked yet, an object that is no straight edge between a sheet face and a side face is refused.
            Assembly velleVel = typeof(SmJog).Assembly;
            object objectSelector = Activator.CreateInstance(velleVel.GetType("VelleVel.Selectors.ObjectSelector"), Pelvira.Geometry.EntityGeomType.Edge);
            // The selector is built from an edge ObjectSelector, a fresh jog, an empty list of
            // picked ids and a colour helper, so nothing has been picked yet.
            object selector = Activator.CreateInstance(velleVel.GetType("VelleVel.Selectors.JumperEdgeSelector"), BindingFlags.Instance | BindingFlags.Public, null,
                new[] { objectSelector, new SmJog(), new List<Pelvira.McObjectId>(), Activator.CreateInstance(velleVel.GetType("VelleVel.ColorGraphics")) }, null);
            MethodInfo checkCurve = selector.GetType().GetMethod("CheckCurve", BindingFlags.Instance | BindingFlags.NonPublic);
            // A newly generated id names no object in the drawing, so it cannot be a sheet edge.
            Assert.False((bool)checkCurve.Invoke(selector, new object[] { new Pelvira.McObjectId(Guid.NewGuid()) }));
        }

        [Fact]
        public void BendFacesCanBeCleared()
        {
            var bend = new SmBend();
            bend.BendFaceIDs = new List<Pelvira.McObjectId>();
            // Assigning an empty list must leave the getter empty too.
            Assert.Empty(bend.BendFaceIDs);
        }

        [Fact]
        public void SheetSolidWithoutAProfileGivesNoGrips()
        {
            bool grips = SmGlobals.GRIP_POINTS_ON_FEATURES;
            // The global switch is static and shared, so it is forced on only for this call and
            // restored afterwards.
            SmGlobals.GRIP_POINTS_ON_FEATURES = true;
            try { Assert.False(new SmSheetSolid().GetGripPoints(null)); }
            finally { SmGlobals.GRIP_POINTS_ON_FEATURES = grips; }
        }

        [Fact]
        public void RuledKeysWithoutAProfileAreQuietlyLeft()
        {
            // No profile: the ruled shell's key step sets no keys and does not throw.
            Type ruled = typeof(SmJog).Assembly.GetType("VelleVel.RefKeyAlgorithm.RuledRKAlgorithm");
            // Every constructor argument is null, zero or false, so the algorithm has no profile
            // to start from.
            object algorithm = Activator.CreateInstance(ruled, BindingFlags.Instance | BindingFlags.Public, null, new object[] { null, null, 0.0, false }, null);
            ruled.GetMethod("StartAlgorithm", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(algorithm, null);
        }

        [Fact]
        public void RuledStartIsNotFoundOnAOneFaceChain()
        {
            // A chain of one sheet face has no neighbour to take the start from: not found, no throw.
            Type ruled = typeof(SmJog).Assembly.GetType("VelleVel.RefKeyAlgorithm.RuledRKAlgorithm");
            object algorithm = Activator.CreateInstance(ruled, BindingFlags.Instance | BindingFlags.Public, null, new object[] { null, null, 0.0, false }, null);
            Type face = ruled.GetNestedType("FaceData", BindingFlags.NonPublic);
            var chain = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(face));
            // GetUninitializedObject runs no constructor, so the single FaceData has every field
            // at its default.
            chain.Add(System.Runtime.Serialization.FormatterServices.GetUninitializedObject(face));
            // The method name is overloaded, so the overload is chosen by its first parameter
            // being exactly this List<FaceData>.
            MethodInfo find = ruled.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(m => m.Name == "GetEndEdgeAndStartVertex" && m.GetParameters()[0].ParameterType == chain.GetType());
            // The chain goes first; the other four arguments are passed as null.
            Assert.False((bool)find.Invoke(algorithm, new object[] { chain, null, null, null, null }));
        }

        [Fact]
        public void ReferenceKeyDataPacksItsFieldsAndRefusesOverflow()
        {
            // Face, bend and item numbers of a bend's topology item, as the bend-line algorithms pack them (2, 9, 5 bits).
            Assert.Equal(0x8003u, new RefKeyAlgorithm.BitDataBuilder().Push(1, 1).Push(3, 15).Result());
            Assert.Equal((2u << 14) | (300u << 5) | 7u, new RefKeyAlgorithm.BitDataBuilder().Push(2, 2).Push(300, 9).Push(7, 5).Result());
            // 600 needs 10 bits, more than the 9 allowed (at most 511), so it is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => new RefKeyAlgorithm.BitDataBuilder().Push(600, 9));
            // Two 9-bit fields make 18 bits; the 16 bits used above are accepted, 18 are refused.
            Assert.Throws<InvalidOperationException>(() => new RefKeyAlgorithm.BitDataBuilder().Push(0, 9).Push(0, 9));
        }
    }
}
