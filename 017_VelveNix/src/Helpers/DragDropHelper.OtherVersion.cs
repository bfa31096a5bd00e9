/*
 * Provides the drag-and-drop handlers used to reorder configuration sections. SetupEffects shows a
 * highlight and a move effect on the drop target, and Move changes the section trees behind two
 * SectionElement items by working on the first CfgSection of each.
 */
using GongSolutions.Wpf.DragDrop;
using VelveNix.Cfg;
using VelveNix.Models;

namespace VelveNix.Helpers
{
    internal static class DragDropHelper
    {
        public static void SetupEffects(IDropInfo dropInfo)
        {
            dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
            dropInfo.Effects = System.Windows.DragDropEffects.Move;
        }

        public static void Move(SectionElement source, SectionElement target)
        {
            CfgSection sourceSection = source.FirstSection();
            CfgSection targetSection = target.FirstSection();

            CfgSection? sourceParent = sourceSection.Parent;
            CfgSection? targetParent = targetSection.Parent;

            // Same parent: the target index is read before the removal. For children [A,B,C],
            // dragging A onto C gives indexes 0 and 2 and the result [B,C,A]. Dragging C onto A
            // gives [C,A,B].
            if (sourceParent == targetParent)
            {
                var sourceIndex = sourceParent.Children.IndexOf(sourceSection);
                var targetIndex = targetParent.Children.IndexOf(targetSection);
                sourceParent.Children.RemoveAt(sourceIndex);
                sourceParent.Children.Insert(targetIndex, sourceSection);
                return;
            }

            // Different parents: a new section with the source's name is made under the target's
            // parent. It goes first in the source element and before the target among its
            // siblings.
            var newSection = new CfgSection(sourceSection.Name) { Parent = targetParent };
            source.InsertSection(0, newSection);

            var index = targetParent.Children.IndexOf(targetSection);
            targetParent.Children.Insert(index, newSection);
        }
    }
}
