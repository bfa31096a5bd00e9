using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Menus;
using VelveNix.Models.QuickObjects;
using VelveNix.Models.Toolbars;
using VelveNix.Models.CFG.Toolbars;
using VelveNix.Models.Tools;
using VelveNix.ViewModels.Import;
using VelveNix.ViewModels.QuickObjects;
using Xunit;
using Utils = HostMgd.Native.Utils;

namespace VelveNix.Tests
{
    public class CfgJobsTests : IDisposable
    {
        private readonly string _config;

        static CfgJobsTests()
        {
            // Mono has no WPF: the first use of VelveNixMain (whose messages the loader prints)
            // fails once on its HwndSource field; later calls run.
            try { VelveNix.VelveNixMain.PrintDebugMessage(null); } catch (TypeLoadException) { }
        }

        public CfgJobsTests()
        {
            // A new folder for each test. AppDataDir points here, so the files read from it are
            // this test's.
            var appData = Path.Combine(Path.GetTempPath(), "velvenix-" + Guid.NewGuid().ToString("N"));
            _config = Directory.CreateDirectory(Path.Combine(appData, "Config")).FullName;
            Utils.StdDirs["AppDataDir"] = appData;
        }

        /// <summary>
        /// Removes the whole AppData folder, the parent of Config.
        /// </summary>
        public void Dispose() => Directory.Delete(Path.GetDirectoryName(_config), true);

        private string Write(string name, params string[] lines)
        {
            var path = Path.Combine(_config, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        private const string CmdA = @"[\ConfigMan\Commands\CMDA]";

        [Fact]
        public void Cfg_IsLoadedEditedSavedAndReadBack()
        {
            // A value's first letter is its type: "sLine A" reads as the string Line A, and "i3"
            // as the integer 3.
            var path = Write("user.cfg", @"[\ConfigMan]", @"[\ConfigMan\Commands]", CmdA, "Intername=sCMDA", "LocalName=sLine A");
            var manager = new ConfigurationFileManager();
            manager.OpenFile(path);
            var slice = manager.MakeSlice(0);
            var a = slice.ToolCollection.Tools.Single();
            Assert.Equal("Line A", a.LocalName);

            var section = new CfgSection("CMDB");
            var b = new Command(new List<CfgSection> { section });
            // The command is added at index 0 before it is named. The second LocalName replaces
            // the first.
            slice.ToolCollection.AddCommand(b, section, 0);
            b.Intername = "CMDB";
            b.LocalName = "Line B";
            b.LocalName = "Renamed B";
            slice.ToolCollection.RemoveTool(a);
            // Adding, renaming and removing mark the file as changed.
            Assert.True(manager.Files[0].WasChanged);
            manager.Files[0].Save(null, false);

            // Read back through a new CustomizationFile, so only what was written to disk counts.
            var tools = new CustomizationFile(new List<ConfigurationFile> { ConfigurationFile.Load(path) }).ToolCollection.Tools;
            // CMDA was removed, so only CMDB is left.
            var read = Assert.Single(tools);
            Assert.Equal("CMDB", read.Intername);
            Assert.Equal("Renamed B", read.LocalName);
        }

        [Fact]
        public void AppendPartial_AddsIncludeToUserCfg()
        {
            var user = Write("user.cfg", CmdA, "Intername=sCMDA");
            var part = Write("part.cfg", @"[\ConfigMan\Commands\CMDP]", "Intername=sCMDP");

            // INTERFACE_APPEND_PARTIAL, after the file dialog has chosen part.cfg.
            var config = ConfigurationFile.Load(user);
            // As the command does it: the part is loaded into Includes, and AddInclude records the
            // directive that Save writes.
            config.Includes.Add(ConfigurationFile.Load(part));
            config.AddInclude(part);
            config.Save(null, false);

            // The directive names the file relative to user.cfg. Reading it back resolves it to
            // the full path.
            Assert.Contains("#include \"part.cfg\"", File.ReadAllLines(user));
            var reread = ConfigurationFile.Load(user);
            Assert.Equal(part, Assert.Single(reread.Includes).FileName);
        }

        [Fact]
        public void PartialFile_MergesItsItemsIntoTheSlice()
        {
            var user = Write("user.cfg", CmdA, "Intername=sCMDA", "LocalName=sA", @"[\Accelerators]", "CMDA=sCtrl+A");
            // part.cfg repeats CMDA's section with one more property and adds its own command and
            // shortcut.
            var part = Write("part.cfg", CmdA, "Weight=i5", @"[\ConfigMan\Commands\CMDP]", "Intername=sCMDP", @"[\Accelerators]", "CMDP=sCtrl+P");
            var manager = new ConfigurationFileManager();
            manager.OpenFile(user);
            manager.OpenPartialFile(part);

            var slice = manager.MakeSlice(0);
            Assert.Equal(new[] { "CMDA", "CMDP" }, slice.ToolCollection.Tools.Select(x => x.Intername).OrderBy(x => x));
            // CMDA is one merged command whose sections come from both files.
            Assert.Equal(2, slice.ToolCollection.Tools.First(x => x.Intername == "CMDA").ContainerFiles.Count);
            // The accelerators of both files are merged: Ctrl+A and Ctrl+P.
            Assert.Equal(2, slice.AcceleratorCollection.Accelerators.Count);
        }

        [Fact]
        public void Import_FromSecondCfg_MarksNewAndConflictingShortcuts()
        {
            var target = new CustomizationFile(new List<ConfigurationFile>
                { ConfigurationFile.Load(Write("user.cfg", @"[\Accelerators]", "CMDA=sCtrl+A,F2")) });
            var source = Write("other.cfg", @"[\Accelerators]", "ID_CMDB=sctrl+a", "CMDC=sF5");
            // Finds the accelerator whose comma-separated shortcuts hold the one being imported,
            // case ignored: "ctrl+a" finds CMDA's "Ctrl+A,F2".
            var scheme = new ImportSchemeFactory(shortcut => target.AcceleratorCollection.Accelerators
                .FirstOrDefault(x => x.Shortcut.Split(',').Contains(shortcut, StringComparer.OrdinalIgnoreCase)))
                .MakeImportSheme(source);

            var conflict = scheme.Accelerators.Single(x => x.Intername == "CMDB");
            // The ID_ prefix is dropped from the name, and the shortcut comes back in the target's
            // case.
            Assert.Equal("Ctrl+A", conflict.Shortcut);
            Assert.Equal("CMDA", conflict.CurrentIntername);
            Assert.True(conflict.ShortcutConflict);
            Assert.False(scheme.Accelerators.Single(x => x.Intername == "CMDC").ShortcutConflict);
            // A source that is not a cfg file is not imported.
            Assert.Throws<NotImplementedException>(() => new ImportSchemeFactory(s => null).MakeImportSheme("menu.txt"));
        }

        [Fact]
        public void DuplicateUid_IsCaughtByTracker()
        {
            var path = Write("user.cfg", @"[\RbMenus\TestMenu_1]", @"[\TestMenu_1]", "Name=sFirst", @"[\TestMenu_1\item]", "Intername=sCMDA");
            // Loading the file registers TestMenu_1 as a Menu uid.
            new CustomizationFile(new List<ConfigurationFile> { ConfigurationFile.Load(path) });
            var menus = UidTracker.Instance.UidsByType["Menu"];
            var count = menus.Count;

            // A uid that differs only in case adds no entry.
            UidTracker.Instance.AddUid("testmenu_1", "Menu");
            Assert.Equal(count, menus.Count);
            // TestMenu_1 is taken, so the next free uid is TestMenu_2.
            Assert.Equal("TestMenu_2", UidGenerator.GenerateUid3(menus, "TestMenu_"));
        }

        [Fact]
        public void RootProperty_IsKeptOnSave()
        {
            var path = Write("user.cfg", "Version=i3", CmdA, "Intername=sCMDA");
            ConfigurationFile.Load(path).Save(null, true);
            // A property before any section belongs to the root and has to survive the save.
            Assert.Equal("3", ConfigurationFile.Load(path).Root.Properties["Version"]);
        }

        [Fact]
        public void NewToolbar_GetsOnePositionEntry()
        {
            var config = ConfigurationFile.Load(Write("user.cfg", @"[\Toolbars]", @"[\ToolbarsPos]"));
            var file = new CustomizationFile(new List<ConfigurationFile> { config });
            var section = new CfgSection("Toolbar_T");
            var toolbar = new Toolbar(new List<CfgSection> { section })
                { ToolbarPosition = new ToolbarPosition(new List<CfgSection> { new CfgSection("Toolbar_T") }, false, null) };
            file.ToolbarCollection.AddToolbar(toolbar, section, 0);
            // Setting a position after the toolbar was added must not write a second entry.
            toolbar.ToolbarPosition.Row = 2;
            Assert.Single(config.Root["ToolbarsPos"].Children);
        }

        [Fact]
        public void CustomMenuItem_ReadsItsCustomId()
        {
            var path = Write("user.cfg", @"[\Menu\Main_1]", "Name=sMain", @"[\Menu\Main_1\Item_1]", "Name=sCustom", "CustomId=i1001");
            var menu = new CustomizationFile(new List<ConfigurationFile> { ConfigurationFile.Load(path) }).MainMenuCollection.Menus.Single();
            // An item with CustomId is read as a CustomMenuItem, and i1001 as the integer 1001.
            Assert.Equal(1001, Assert.IsType<CustomMenuItem>(menu.Items.Single()).CustomId);
        }

        [Fact]
        public void NameFilter_TakesParenthesisLiterally()
        {
            // "(" is matched as itself and "*" as any text, with case ignored.
            Assert.True(RegexHelper.MatchByName("line (*", "Line (A)"));
        }

        [Fact]
        public void QuickPropertyMove_MovesTheSameTreeRow()
        {
            var category = new QuickObjectPropertyCategory();
            foreach (var name in new[] { "Layer", "Color" })
                category.Properties.Add(new QuickObjectProperty(new List<CfgProperty> { new CfgProperty(name, "1", "i") }));
            var vm = new QuickObjectPropertyCategoryViewModel(category, null);

            // The model is moved, not the view model. The same row has to follow.
            category.Properties.Move(0, 1);
            // The select-all row stays first, whatever the properties' order.
            Assert.IsType<QuickObjectPropertySelectAllViewModel>(vm.Children[0]);
            Assert.Equal(category.Properties, vm.Children.Skip(1).Select(x => ((QuickObjectPropertyViewModel)x).GetProperty()));
        }
    }
}
