using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;
using Pelvira.Mc3D.GUI.Mc3dHistory;
using Xunit;

namespace Mc3dGUI.Tests
{
    // The panel's commands in this process, over the in-memory document: the host cannot load the
    // plug-in under Mono (most of its types hold WPF types), so the commands are called as the
    // application calls them once registered.
    public class Mc3dGUITests
    {
        // The host's start: the API's loader class installs the object gate (kinds of ids).
        static Mc3dGUITests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(McObjectManager).Assembly.GetType("Pelvira.AssemblyManaging").TypeHandle);
        }

        private static readonly Type History3dService = typeof(PanelViewModel).Assembly.GetType("Pelvira.Mc3D.GUI.Mc3dHistory.History3dService");



        /// <summary>Schedules an operation of the tree through hist3dservice (returns whether it was started).</summary>
        private static bool Schedule()
        {
            McContext.RegisterCommand(History3dService.GetField("CommandName").GetValue(null).ToString(),
                (CommandDelegate)Delegate.CreateDelegate(typeof(CommandDelegate), History3dService.GetMethod("Command")), null, null, Pelvira.Runtime.CommandFlags.Session);
            return (bool)History3dService.GetMethod("Edit3dBomItemProperties").Invoke(null, new object[] { McObjectId.Null });
        }

        [Fact]
        public void Hist3dUpdateUpdatesTheHistoryItemsOfTheSheet()
        {
            // Two history items of the sheet and an object of another kind, which is not updated.
            Assert.True(McObjectManager.Add2Document(new HistoryItem().DbEntity));
            Assert.True(McObjectManager.Add2Document(new HistoryItem().DbEntity));
            Assert.True(McObjectManager.Add2Document(new DbLine().DbEntity));
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try { PanelViewModel.History3dUpdateCommand(); }
            finally { Console.SetOut(console); }
            Assert.Contains("Objects updated: 2", output.ToString());
        }

        [Fact]
        public void Hist3dServiceRunsAScheduledOperationAsItsOwnCommand()
        {
            var started = new List<string>();
            EventHandler<StringEventArgs> h = (s, e) => started.Add(e.Value);
            GlobalEvents.CommandStart += h;
            try { Assert.True(Schedule()); }
            finally { GlobalEvents.CommandStart -= h; }
            Assert.Equal(new[] { "hist3dservice" }, started);
        }

        [Fact]
        public void Hist3dServiceStartsNoNestedCommandInsideACommand()
        {
            var started = new List<string>();
            EventHandler<StringEventArgs> h = (s, e) => started.Add(e.Value);
            McContext.RegisterCommand("mc3dguitestouter", () => Assert.True(Schedule()), null, null, Pelvira.Runtime.CommandFlags.Session);
            GlobalEvents.CommandStart += h;
            try { McContext.ExecuteCommand("mc3dguitestouter", false); }
            finally { GlobalEvents.CommandStart -= h; }
            Assert.Equal(new[] { "mc3dguitestouter" }, started);
        }

        [Fact]
        public void StatusInfoRowUpdateTellsTheBoundListOfItsNewRecords()
        {
            // A row of the status window, updated again as the window does when the object changes.
            var item = new HistoryItem();
            Assert.True(McObjectManager.Add2Document(item.DbEntity));
            Type row = Type.GetType("Pelvira.Mc3D.GUI.StatusInfo.ObjectStatusInfoViewModel, Mc3dGUI", true);
            var viewModel = (System.ComponentModel.INotifyPropertyChanged)row.GetMethod("Create").Invoke(null, new object[] { null, item.ID });
            var changed = new List<string>();
            viewModel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            try { row.GetMethod("Update").Invoke(viewModel, null); }
            finally { McObjectManager.Erase(item.ID); }
            Assert.Contains("Records", changed);
        }
    }
}
