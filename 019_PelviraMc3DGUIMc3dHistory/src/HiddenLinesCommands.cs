/*
 * Context-menu commands that show or hide invisible lines of a view, sharing one base whose
 * abstract Show flag picks the target state. SupportedByItem offers each command only on view
 * items whose current hidden-line state is the opposite of the target. ExecuteForItem then writes
 * the ShowHidLine property through the view object's property source.
 */
using System;
using Pelvira;
using Pelvira.ApplicationServices;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public abstract class HideShowInvisibleLinesCommand : CmdRequiredMenuCommandBase
    {
        protected abstract bool Show { get; }

        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is ViewTreeItemViewModel)
            {
                // Example: with hidden lines visible, Show is false for the hide command, so it
                // returns true and only the hide command is offered.
                bool showHidLine = (item as ViewTreeItemViewModel).HiddenLinesAreVisible;

                return Show ? !showHidLine : showHidLine;
            }

            return base.SupportedByItem(item);
        }

        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (item is null || !(item is ViewTreeItemViewModel))
                return;

            ViewTreeItemViewModel viewItem = item as ViewTreeItemViewModel;

            McPropertySource source = viewItem.ObjectId.GetObjectOfType<McPropertySource>();
            if (source is not null)
            {
                try
                {
                    // A stored value that is not a boolean makes the cast throw, which lands in
                    // the catch below.
                    bool hidLinesAreVisible = (bool)(source.ObjectProperties["ShowHidLine"]);
                    // The property is written only when it differs from the target, so an item
                    // already in that state is left unchanged.
                    if (Show ? !hidLinesAreVisible : hidLinesAreVisible)
                        source.ObjectProperties["ShowHidLine"] = Show;
                }
                catch (Exception ex)
                {
                    // Failures only reach debug output; the tree item is not refreshed or told.
                    McContext.DebugOutputMessage(ex);
                }
            }
        }
    }

    public class HideInvisibleLinesCommand : HideShowInvisibleLinesCommand
    {
        public static readonly HideInvisibleLinesCommand Instance = new HideInvisibleLinesCommand();

        private HideInvisibleLinesCommand()
        {
            Header = Resources.CommandHeader_HideInvisibleLines;
        }

        protected override bool Show
        {
            get
            {
                return false;
            }
        }
    }

    public class ShowInvisibleLinesCommand : HideShowInvisibleLinesCommand
    {
        public static readonly ShowInvisibleLinesCommand Instance = new ShowInvisibleLinesCommand();

        private ShowInvisibleLinesCommand()
        {
            Header = Resources.CommandHeader_ShowInvisibleLines;
        }

        protected override bool Show
        {
            get
            {
                return true;
            }
        }
    }
}
