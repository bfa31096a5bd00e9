/*
 * Bridges Avalonia drag-and-drop routed events on one control to a DropTarget: Attach registers
 * four handlers, Detach removes them, and each handler forwards to the matching virtual callback.
 * The allowed effects fixed at construction are written into the event arguments before the enter,
 * over and drop callbacks run. An override therefore sees them, and any value it assigns is the
 * one that stays.
 */
using Avalonia.Input;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace HostMgdAvalonia.Windows
{
    internal class DropTargetImpl
    {
        private readonly DropTarget _dropTarget;
        private readonly DragDropEffects _allowedEffects;

        internal DropTargetImpl(DropTarget dropTarget, DragDropEffects allowedEffects)
        {
            _dropTarget = dropTarget;
            _allowedEffects = allowedEffects;
        }

        internal void Attach(Control control)
        {
            // Direct and Bubble routing let the handlers fire for drags over the control itself
            // and over its children.
            control.AddHandler(DragDrop.DragEnterEvent, OnDragEnter, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            control.AddHandler(DragDrop.DragLeaveEvent, OnDragLeave, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            control.AddHandler(DragDrop.DragOverEvent, OnDragOver, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            control.AddHandler(DragDrop.DropEvent, OnDrop, RoutingStrategies.Direct | RoutingStrategies.Bubble);
        }

        internal void Detach(Control control)
        {
            // Removal matches delegates by target and method, so these equal the ones Attach built
            // from the same methods.
            control.RemoveHandler(DragDrop.DragEnterEvent, OnDragEnter);
            control.RemoveHandler(DragDrop.DragLeaveEvent, OnDragLeave);
            control.RemoveHandler(DragDrop.DragOverEvent, OnDragOver);
            control.RemoveHandler(DragDrop.DropEvent, OnDrop);
        }

        internal void OnDragEnter(object sender, DragEventArgs e)
        {
            e.DragEffects = _allowedEffects;
            _dropTarget.OnDragEnter(e);
        }

        internal void OnDragOver(object sender, DragEventArgs e)
        {
            e.DragEffects = _allowedEffects;
            _dropTarget.OnDragOver(e);
        }

        internal void OnDragLeave(object sender, DragEventArgs e)
        {
            _dropTarget.OnDragLeave();
        }

        internal void OnDrop(object sender, DragEventArgs e)
        {
            e.DragEffects = _allowedEffects;
            _dropTarget.OnDrop(e);
        }
    }
}
