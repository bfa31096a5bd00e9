/*
 * Declares status codes, operation kinds and callback signatures for tool-palette tools that are
 * picked, dragged or dropped at a point in drawing coordinates.
 */
using HostMgd.ApplicationServices;
using System;
using System.Windows;
using System.Windows.Interop;
using Teigha.Geometry;
namespace HostMgd.Windows.ToolPalette
{
    public enum ReturnStatus
    {
        ContextMenuHide = 1,
        ContextMenuShow = 0,
        ContextMenuUpdatePalette = 4,
        ExecutionCanceled = 2,
        ExecutionCancelRejected = 3,
    }
    /// <summary>
    /// Values 1, 2 and 4 are separate bits.
    /// </summary>
    public enum TPOperationFlag
    {
        ContextMenu = 4,
        Drag = 2,
        Pick = 1,
    }
    public delegate void DropPointHandler(Point3d point);
    /// <summary>
    /// The handler receives the tool boxed as a ValueType, the key-state bits, the operation kind
    /// and an index; DragHandler takes the same arguments except the index.
    /// </summary>
    public delegate void PickHandler(System.ValueType pTool, uint dwKeyState, TPOperationFlag tpOperationFlag, int nIndex);
    public delegate void DragHandler(System.ValueType pTool, uint dwKeyState, TPOperationFlag tpOperationFlag);
    public enum ExecutionContext
    {
        DroppedInDrawing = 1,
        LeftButtonClicked = 0,
    }
}
