// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop, not served by NuGet):
// only the drop-handler interfaces and members that 017_VelveNix calls.
using System;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropInfo
    {
        object Data { get; }
        object TargetItem { get; }
        int InsertIndex { get; }
        Type DropTargetAdorner { get; set; }
        DragDropEffects Effects { get; set; }
    }

    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);
        void Drop(IDropInfo dropInfo);
    }

    /// <summary>What is dragged and where it is dropped.</summary>
    public class DropInfo : IDropInfo
    {
        public DropInfo(object data, object targetItem, int insertIndex = 0)
        {
            Data = data;
            TargetItem = targetItem;
            InsertIndex = insertIndex;
        }

        public object Data { get; }
        public object TargetItem { get; }
        public int InsertIndex { get; }
        public Type DropTargetAdorner { get; set; }
        public DragDropEffects Effects { get; set; }
    }

    /// <summary>Adorner kinds shown over the drop target.</summary>
    public static class DropTargetAdorners
    {
        public static Type Highlight => typeof(DropTargetHighlightAdorner);
    }

    public class DropTargetHighlightAdorner
    {
    }
}
