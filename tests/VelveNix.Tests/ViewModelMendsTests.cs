using System.Collections.Generic;
using VelveNix.Cfg;
using VelveNix.Models.Tools;
using VelveNix.ViewModels.Tools;
using Xunit;

namespace VelveNix.Tests
{
    public class ViewModelMendsTests
    {
        [Fact]
        public void WindowNames_NoSelectionCannotMoveDown()
        {
            // -1 means that no name is selected.
            var names = new WindowNameViewModel(new[] { "a", "b" }) { SelectedNameIndex = -1 };

            Assert.False(names.MoveDownCommand.CanExecute(null));
        }

        [Fact]
        public void CreateCommand_InternameEditRechecksIsValid()
        {
            var vm = new CreateCommandViewModel(new Command(new List<CfgSection> { new CfgSection("Command_1") }), null, new List<string>());
            var raised = new List<string>();
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // IsValid depends on Intername. Without this notification, whatever is bound to
            // IsValid would keep showing the old value.
            vm.Intername = "CMDA";

            Assert.Contains(nameof(vm.IsValid), raised);
        }
    }
}
