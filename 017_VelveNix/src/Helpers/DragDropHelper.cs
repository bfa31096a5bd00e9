/*
 * Sets the drag feedback (highlight adorner, move effect) and reorders configuration sections when
 * one element is dropped on another.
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
            var sourceSection = source.FirstSection();
            var targetSection = target.FirstSection();
            var sourceParent = sourceSection.Parent;
            var targetParent = targetSection.Parent;
            // Within one parent, the target index is read before the source is removed, so with
            // children [A,B,C] dropping A on C gives [B,C,A] and dropping C on A gives [C,A,B].
            if (sourceParent == targetParent)
            {
                var sourceIndex = sourceParent.Children.IndexOf(sourceSection);
                var targetIndex = targetParent.Children.IndexOf(targetSection);
                sourceParent.Children.RemoveAt(sourceIndex);
                sourceParent.Children.Insert(targetIndex, sourceSection);
            }
            else
            {
                // Across parents, a new empty section carrying the source section's name is put
                // into the source element at position 0 and placed before the target in the
                // target's parent.
                var section = new CfgSection(sourceSection.Name) { Parent = targetParent };
                source.InsertSection(0, section);
                var targetIndex = targetParent.Children.IndexOf(targetSection);
                targetParent.Children.Insert(targetIndex, section);
            }
        }
    }
}
